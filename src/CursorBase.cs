/*
 * Plays press and release frame ranges on the cursor's sequence player. It waits for any running
 * playback to finish first, so a release queues behind a press instead of cutting it off. Enabling
 * the cursor plays frames 0 to 1.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ObjectSequencePlayer))]
public class CursorBase : MonoBehaviour {
	private ObjectSequencePlayer m_cursorSeqObj;
	public int downStartFrame = 1, downEndFrame = 3;
	public int upStartFrame = 4, upEndFrame = 6;
	
	void Awake()
	{
		m_cursorSeqObj = GetComponent<ObjectSequencePlayer>();
	}
	
	void OnEnable()
	{
		m_cursorSeqObj = GetComponent<ObjectSequencePlayer>();
		StartCoroutine(m_cursorSeqObj.Play(0, 1));
	}

	public virtual IEnumerator PlayCursorDown() {		
		m_cursorSeqObj = GetComponent<ObjectSequencePlayer>();
		// Polls once per frame until the current playback ends.
		while(m_cursorSeqObj.isPlaying) {
			yield return null;
		}
		
		// A type switch can deactivate the cursor while it waits, and a coroutine can't be started
		// on an inactive object.
		if(gameObject.activeInHierarchy)
			StartCoroutine( m_cursorSeqObj.Play(downStartFrame, downEndFrame) );
	}
	
	public virtual IEnumerator PlayCursorUp() {
		m_cursorSeqObj = GetComponent<ObjectSequencePlayer>();		
		while(m_cursorSeqObj.isPlaying) {
			yield return null;
		}
		
		if(gameObject.activeInHierarchy)
			StartCoroutine( m_cursorSeqObj.Play(upStartFrame, upEndFrame) );
	}
}
