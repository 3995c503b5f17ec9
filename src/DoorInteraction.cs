/*
 * Runs the whole door scene as one coroutine. It walks the player to posTargetObject and turns
 * them to its heading. It then climbs, shows the key and face, and starts the code row. When
 * CheckCode succeeds, it plays the unlock and ending sequences and quits. engagementLocked is true
 * throughout the scripted steps and false only while waiting for the code, which is the one window
 * where Disengage can succeed. Disengage either resets at once or, if the key is showing, walks
 * the player down and resets through DelayedDisengage.
 */
using UnityEngine;
using System.Collections;

public class DoorInteraction : InteractionBase {
	public Transform posTargetObject;
	public Animator keyAnim;
	public ObjectSequencePlayer faceSequence;
	public CodeInteraction codeInteraction;
	public GameObject alleyColliderObj, doorOpenBlockerObj;
	public GameObject endFullQuadObj;
	public ObjectSequencePlayer endingSequence;
	
	private CursorSwitchObj m_cursorSwitcher;
	
	public float triggerDistance = 0.2f;
	
	public bool waitForTriggerDistance = true;
	
	void Awake() {
		m_cursorSwitcher = GetComponent<CursorSwitchObj>();
		// The blocker stays hidden until late in the unlock steps.
		doorOpenBlockerObj.SetActive(false);
	}
	
	void OnMouseDown() {
		// Ignores clicks while a run is in progress, so the sequence can't start twice.
		if(playingInteraction)
			return;
		
		StartCoroutine(PlayInteraction());
	}

	public override IEnumerator PlayInteraction () {
		yield return StartCoroutine(base.PlayInteraction());
		
		//Move to Position
		Debug.Log("DoorInteraction - Moving player");
		Singleton<DonePlayerMovement>.Instance.SetDestinationPos(posTargetObject.position);
		alleyColliderObj.SetActive(false);
		// The layer goes back to Default on either disengage path.
		gameObject.layer = LayerMask.NameToLayer("IgnorePlayerCollision");
		
		float dist = Vector3.Distance(posTargetObject.position, Singleton<DonePlayerMovement>.Instance.transform.position);
		// Polls each frame until the player is within 0.05 units of the target.
		while(Mathf.Abs(dist) > 0.05f)
		{
			dist = Vector3.Distance(posTargetObject.position, Singleton<DonePlayerMovement>.Instance.transform.position);			
			yield return null;
		}
		
		Debug.Log("DoorInteraction - Player in position");
		engagementLocked = true;
		m_cursorSwitcher.enabled = false;
		Singleton<CursorController>.Instance.SetCursorType(CursorController.CursorType.Arrow);

		//Rotate Player
		Debug.Log("DoorInteraction - Rotating player");
		// Compares only yaw. RotateTowards turns at most 2 degrees per frame, so a 90 degree turn
		// takes about 45 frames.
		float deltaAngle = posTargetObject.rotation.eulerAngles.y - Singleton<DonePlayerMovement>.Instance.transform.rotation.eulerAngles.y;
		while(Mathf.Abs(deltaAngle) > 0.01f) {
			Quaternion newRot = Quaternion.RotateTowards(Singleton<DonePlayerMovement>.Instance.transform.rotation, posTargetObject.rotation, 2f);
			Singleton<DonePlayerMovement>.Instance.transform.rotation = newRot;
			deltaAngle = posTargetObject.rotation.eulerAngles.y - Singleton<DonePlayerMovement>.Instance.transform.rotation.eulerAngles.y;
			yield return null;
		}
		Debug.Log("DoorInteraction - Rotation complete");
		
		//Play Climb Animation
		Singleton<DonePlayerMovement>.Instance.anim.stabilizeFeet = true;
		Singleton<DonePlayerMovement>.Instance.anim.SetTrigger("WalkUpStairs");
		
		yield return new WaitForSeconds(4f);
		keyAnim.SetBool("ShowKey", true);
		
		faceSequence.gameObject.SetActive(true);
		StartCoroutine(faceSequence.Play());
		
		yield return new WaitForSeconds(0.4f);
		// The code row starts 0.4 s after the face and isn't awaited. The face keeps playing
		// alongside it.
		StartCoroutine(codeInteraction.PlayInteraction());
		
		while(faceSequence.isPlaying) {
			yield return null;
		}

		// After the intro finishes, frames 22 to 51 loop with a 3 s pause between passes.
		faceSequence.startingFrame = 22;
		faceSequence.endingFrame = 51;
		faceSequence.loop = true;
		faceSequence.timeBetweenLoop = 3f;

		StartCoroutine(faceSequence.Play());
		
		// Unlocks only while waiting for the code, so the player can back out here.
		engagementLocked = false;
		while(!codeInteraction.CheckCode()) {
			yield return null;
		}
		engagementLocked = true;
		
		//Code matched!
		Debug.Log("DoorInteraction - Correct Code!");
		yield return new WaitForSeconds(1f);
		// Hides and destroys the code buttons before the success animation.
		codeInteraction.Disengage();
		
		faceSequence.Reset();
		// The success face plays frames 50 to 80 once.
		faceSequence.startingFrame = 50;
		faceSequence.endingFrame = 80;
		faceSequence.loop = false;
		StartCoroutine(faceSequence.Play());
		while(faceSequence.isPlaying) {
			yield return null;
		}

		//Keke Unlocks door
		keyAnim.SetTrigger("Unlock");
		yield return new WaitForSeconds(0.3f);
		keyAnim.SetTrigger("CloseShutter");
		keyAnim.SetBool("ShowKey", false);
		yield return new WaitForSeconds(1f);
		
		faceSequence.gameObject.SetActive(false);
		
		//Show main static screen
		yield return new WaitForSeconds(1.85f);
		doorOpenBlockerObj.SetActive(true);
		
		//Walk thru unlocked door
		yield return new WaitForSeconds(0.75f);
		Singleton<DonePlayerMovement>.Instance.meshObject.GetComponent<SetRenderQueue>().Apply();
		Singleton<DonePlayerMovement>.Instance.anim.SetTrigger("WalkThruDoor");
		
		yield return new WaitForSeconds(1.45f);
		endFullQuadObj.SetActive(true);
		StartCoroutine(endingSequence.Play());
		while(endingSequence.isPlaying) {
			yield return null;
		}
		
		endingSequence.Reset();
		
		// Once the ending sequence finishes, frames 224 to 239 loop for the last 3 s before
		// quitting.
		endingSequence.startingFrame = 224;
		endingSequence.endingFrame = 239;
		endingSequence.loop = true;

		StartCoroutine(endingSequence.Play());
		
		
		//Thats all folks!
		yield return new WaitForSeconds(3f);
		Debug.Log("SECRET THANKS MESSAGE <3");
	    // Application.Quit ends the built game and is ignored in the editor.
	    Application.Quit();
	}

	public override bool Disengage() {
		Debug.Log("Pre-Disengaging...");
		
		// Refuses while locked, or within 0.25 s of the interaction starting, so the click that
		// began it doesn't also end it.
		if(engagementLocked || Mathf.Abs(m_timeAtStart-Time.time) < 0.25f) {
			Debug.Log("Cannot disengage");
			return false;
		}
		
		bool enactedSequence = false;
		// ShowKey being set means the player has climbed. They walk down, and the reset happens
		// later in DelayedDisengage, while this call returns true at once.
		if(keyAnim.GetBool("ShowKey")) {
			//Delayed
			enactedSequence = true;
			keyAnim.SetBool("ShowKey", false);
			StartCoroutine(DelayedDisengage());
			Singleton<DonePlayerMovement>.Instance.anim.SetTrigger("WalkDownStairs");
		}
		
		// The code buttons are removed on both the immediate and the delayed path.
		if(codeInteraction.playingInteraction) {
			codeInteraction.Disengage();
		}
		
		//Immediate
		if(!enactedSequence) {
			alleyColliderObj.SetActive(true);
			gameObject.layer = LayerMask.NameToLayer("Default");
			m_cursorSwitcher.enabled = true;
			return base.Disengage();
		}
		
		return true;
	}
	
	private IEnumerator DelayedDisengage() {
		// Together the waits take 2.5 s before the cursor switcher is re-enabled and base
		// Disengage runs.
		yield return new WaitForSeconds(0.5f);
		keyAnim.SetTrigger("CloseShutter");
		yield return new WaitForSeconds(0.5f);
		faceSequence.Reset();
		// The next attempt's face plays its intro once before looping again.
		faceSequence.loop = false;
		// Clears pending triggers so a stale Unlock or CloseShutter doesn't fire on the next
		// attempt.
		keyAnim.ResetTrigger("Unlock");
		keyAnim.ResetTrigger("CloseShutter");
		
		alleyColliderObj.SetActive(true);
		gameObject.layer = LayerMask.NameToLayer("Default");
		yield return new WaitForSeconds(1.5f);
		m_cursorSwitcher.enabled = true;
		base.Disengage();
	}
}
