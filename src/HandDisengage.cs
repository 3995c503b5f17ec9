/*
 * Enables this collider only while handInteraction is playing, and a click on it calls that
 * interaction's Disengage.
 */
using UnityEngine;

public class HandDisengage : MonoBehaviour {
	public HandInteraction handInteraction;
	
	private BoxCollider m_collider;

	// Use this for initialization
	void Start () {
		m_collider = GetComponent<BoxCollider>();
	}
	
	void FixedUpdate() {
		// Set every physics step, so the collider can catch clicks only during the interaction.
		m_collider.enabled = handInteraction.playingInteraction;
	}
	
	void OnMouseDown() {
		// Covers the gap before the next physics step turns the collider off.
		if(!handInteraction.playingInteraction)
			return;
		
		Debug.Log("Hand Disengage");
		
		handInteraction.Disengage();	
	}
}
