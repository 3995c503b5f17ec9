using UnityEngine;
using System.Collections;

/// <summary>
/// Plays frames that are objects: its children in order, one shown at a time.
/// </summary>
public class ObjectSequencePlayer : MonoBehaviour {
	public int startingFrame, endingFrame;
	public float frameRate = 30f;
	public bool loop;
	public float timeBetweenLoop;
	
	[HideInInspector]
	public bool isPlaying;
	
	// Each playback takes a new id, so Reset or a newer playback ends an older one, whoever started it.
	private int m_playID;
	
	public IEnumerator Play() {
		return Play(startingFrame, endingFrame);
	}
	
	/// <summary>
	/// Shows start to end, both included. With loop it waits timeBetweenLoop seconds and plays the
	/// range again until stopped.
	/// </summary>
	public IEnumerator Play(int start, int end) {
		int playID = ++m_playID;
		isPlaying = true;
		
		while(true) {
			for(int frame = start; frame <= end; frame++) {
				for(int i = 0; i < transform.childCount; i++) {
					transform.GetChild(i).gameObject.SetActive(i == frame);
				}
				
				yield return new WaitForSeconds(1f / frameRate);
				if(playID != m_playID)
					yield break;
			}
			
			if(!loop)
				break;
			
			yield return new WaitForSeconds(timeBetweenLoop);
			if(playID != m_playID)
				yield break;
		}
		
		isPlaying = false;
	}
	
	public void Reset() {
		m_playID++;
		isPlaying = false;
	}
}
