/*
 * Makes one clickable code digit. Each click plays the next 11-frame step of its
 * ObjectSequencePlayer, cycling through symbols 1 to 7. codeValue reports the shown symbol so the
 * owning row can compare it with passwordValue. Show and Hide set a target scale that Update eases
 * toward with SmoothDamp, and Hide can destroy the object once it has shrunk.
 */
using UnityEngine;

[RequireComponent(typeof(ObjectSequencePlayer))]
public class CodeButton : MonoBehaviour {
	private Transform m_t;
	private ObjectSequencePlayer m_seqPlayer;
	private int m_codeIndex = 0;
	public float objScale = 1f;
	// Scales how fast Show and Hide run.
	public float animSpeed = 1f;
	// This button's symbol of the code.
	public int passwordValue = 1;
	private float m_transitionValue = 1f, m_transitionVel, m_transitionTime = 0.25f;
	private bool m_isTransitioning, m_destroyOnComplete;
	
	private CodeInteraction m_parentInteraction;
	
	void Awake() {
		m_t = transform;
		// Starts almost invisible so that Show grows the button from nothing.
		m_t.localScale = Vector3.one * 0.001f;
		
		m_seqPlayer = GetComponent<ObjectSequencePlayer>();
	}
	
	void OnMouseDown() {
		// Clicks during playback are ignored, so the index advances only once the previous step
		// has finished.
		if(m_seqPlayer.isPlaying)
			return;
		
		// Each click plays one 11-frame step, e.g. index 3 plays 33 to 44. Index 7 replays 11 to
		// 22 like index 1, since 77 shows symbol 1 as 11 does, then the cycle resumes at 2.
		m_seqPlayer.startingFrame = m_codeIndex == 7 ? 11 : m_codeIndex*11;
		
		m_codeIndex++;
		
		m_seqPlayer.endingFrame = m_codeIndex == 8 ? 22 : m_codeIndex*11;

		if(m_codeIndex == 8) {
			m_codeIndex = 2;
		}
		
		StartCoroutine(m_seqPlayer.Play());
	}

	void Update() {
		if(m_isTransitioning && m_t)
		{
			m_t.localScale = Vector3.one * Mathf.SmoothDamp(m_t.localScale.x, m_transitionValue, ref m_transitionVel, m_transitionTime / animSpeed);
		
			// Snaps out of transition within 0.01 of the target. For Hide's target of 0.01,
			// destruction therefore happens once the scale drops below 0.02.
			if(Mathf.Abs(m_t.localScale.x-m_transitionValue) < 0.01f) {
				m_isTransitioning = false;
			
				if(m_destroyOnComplete)
					Destroy(this.gameObject);
			}
		}
	}
	
	public void Show() {
		m_transitionValue = objScale;
		m_isTransitioning = true;
		m_transitionTime = 0.25f;
	}
	
	public void Hide(bool destroyOnComplete) {
		m_destroyOnComplete = destroyOnComplete;
		m_transitionValue = 0.01f;
		
		m_transitionTime = 0.07f;
		m_isTransitioning = true;
	}
	
	public void Reset() {
		m_seqPlayer.Reset();
		m_codeIndex = 0;
		m_destroyOnComplete = false;
		
		m_seqPlayer.startingFrame = 0;
		// Plays only frames 0 to 1. Because the index is back at 0, the next click plays 0 to 11.
		m_seqPlayer.endingFrame = 1;

		m_t.localScale = Vector3.one * 0.001f;
		
		StartCoroutine(m_seqPlayer.Play());
	}

	public CodeInteraction parentInteraction
	{
		set {
			m_parentInteraction = value;
		}
	}
	
	public bool passwordComplete
	{
		get {
			return codeValue == passwordValue;
		}
	}
	
	public int codeValue
	{
		get {
			// The index sits at 7 after the seventh click, which shows symbol 1 again, so it
			// reports 1.
			return m_codeIndex == 7 ? 1 : m_codeIndex;
		}
	}
}
