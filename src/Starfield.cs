/*
 * Keeps a particle system filled with stars around this object. Each fixed step it finds the grid
 * cell that holds the object. When the cell changes, it rebuilds the 3x3x3 block of cells around
 * it, giving each cell starsMax stars from a generator seeded by that cell, and replaces all
 * particles.
 */
using UnityEngine;

public class Starfield : MonoBehaviour {
    private Transform tx;
    private ParticleSystem.Particle[] points;

    public int starsMax = 100;
    public float starSize = 1;
    public float gridSize = 10;

    /// <summary>
    /// The int.MaxValue start values normally differ from any real cell, so the first FixedUpdate
    /// builds the field.
    /// </summary>
    private int gridX = int.MaxValue;
    private int gridY = int.MaxValue;
    private int gridZ = int.MaxValue;

    void Awake() {
        tx = transform;
    }

    void FixedUpdate() {
        Vector3 pos = tx.position;
        // Rounding centres cells on multiples of gridSize: with gridSize 10, x=14 gives cell 1 and
        // x=16 gives cell 2.
        int gx = Mathf.RoundToInt(pos.x / gridSize);
        int gy = Mathf.RoundToInt(pos.y / gridSize);
        int gz = Mathf.RoundToInt(pos.z / gridSize);

        if (gx != gridX || gy != gridY || gz != gridZ) {
            // 27 cells times starsMax fills every slot, so index ends at 27 * starsMax.
            points = new ParticleSystem.Particle[27 * starsMax];
            gridX = gx;
            gridY = gy;
            gridZ = gz;
            
            int index = 0;
            // The outer loop walks Z cells and the inner loop X cells.
            for (int z = gridZ - 1; z <= gridZ + 1; z++) {
                for (int y = gridY - 1; y <= gridY + 1; y++) {
                    for (int x = gridX - 1; x <= gridX + 1; x++) {
                        // The seed depends only on the cell, so revisiting a cell recreates its
                        // stars; z=1, y=2, x=3 seeds 123.
                        int gridHash = z * 100 + y * 10 + x;
                        System.Random random = new System.Random(gridHash);
                        
                        for (int n = 0; n < starsMax; n++) {
                            // Offsets span half a cell either side of the cell centre.
                            float ox = x * gridSize + ((float)random.NextDouble() - 0.5f) * gridSize;
                            float oy = y * gridSize + ((float)random.NextDouble() - 0.5f) * gridSize;
                            float oz = z * gridSize + ((float)random.NextDouble() - 0.5f) * gridSize;
                            float star = (float)random.NextDouble();
                            points[index].position = new Vector3(ox, oy, oz);
                            points[index].color = new Color(star, star, star, 1);
                            points[index].size = starSize * (float)random.NextDouble();
                            ++index;
                        }
                    }
                }
            }
            particleSystem.SetParticles(points, index);
        }
        
    }
}
