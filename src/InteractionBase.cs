using UnityEngine;
using System.Collections;

/// <summary>
/// Something the player engages with. While it plays it is the player's currentEngagement, so a
/// click elsewhere tries to disengage it.
/// </summary>
public class InteractionBase : MonoBehaviour {
	[HideInInspector]
	public bool playingInteraction, engagementLocked;
	
	protected float m_timeAtStart;
	
	public virtual IEnumerator PlayInteraction() {
		playingInteraction = true;
		m_timeAtStart = Time.time;
		Singleton<DonePlayerMovement>.Instance.currentEngagement = this;
		yield break;
	}
	
	/// <summary>
	/// Stops the interaction's coroutines and lets go of the player.
	/// </summary>
	public virtual bool Disengage() {
		StopAllCoroutines();
		playingInteraction = false;
		
		if(Singleton<DonePlayerMovement>.Instance.currentEngagement == this)
			Singleton<DonePlayerMovement>.Instance.currentEngagement = null;
		
		return true;
	}
}
