/*
 * Sets this renderer's material render queues from a configured list, once on Awake by default.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
	[SerializeField]
	protected int[] m_queues = new int[]{3000};
	[SerializeField]
	protected bool m_applyOnAwake = true;

	void Start() {
	}

	protected void Awake() {
		if(m_applyOnAwake) {
			Apply();
		}
	}

	public void Apply() {
	    Material[] mats = renderer.materials;
	    // Pairing stops at the shorter array; unmatched materials keep their queues.
	    for (int i = 0; i < mats.Length && i < m_queues.Length; i++) {
	      mats[i].renderQueue = m_queues[i];
	    }
	  }
}
