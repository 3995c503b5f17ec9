/*
 * Drives the camera by scrubbing one animation clip rather than playing it. Each frame the clip's
 * time eases toward a target. By default the target comes from the distance between followObject
 * and targetObject, clamped to 0–198: the farthest distance maps to the clip's start and zero
 * distance to its end. While MoveToFrame is in effect, the target is a fixed frame instead, until
 * Reset returns to distance mode. Start must run first, because it caches the target transform and
 * the clip's name and length.
 */
using UnityEngine;

public class CameraController : Singleton<CameraController> {
	public Animation cameraAnimation;

	public float smoothTime = 0.1f;
	public Transform followObject;
	private Transform m_targetT;
	public GameObject targetObject;

	/**
	 * Private vars
	 */
	
	private float m_smoothTime;
	
	//Smoothed Smooth Time
	private float m_smoothedSmoothTime;
	private float m_smoothedSmoothVel = 0.0f, m_smoothedSmoothSmoothTime = 0.8f;

	private bool m_lockFollower;
	private int m_targetFrame;
		
	private float m_maxDistance;

	private string m_animName;
	private float m_animLength;

	private float m_animTimeVelocity, m_targetAnimSpeed = 1.0f, m_targetAnimSpeedVel;

	void Start() {
		m_targetT = targetObject.transform;
		m_smoothTime = smoothTime;
		m_smoothedSmoothTime = smoothTime;
		m_maxDistance = 198f;
		m_animName = cameraAnimation.clip.name;
		m_animLength = cameraAnimation.clip.length;
	}
	
	void Update () {
		// The speed target is zero every frame, so the clip never advances on its own. Its
		// position comes only from the time set below.
		m_targetAnimSpeed = 0f;
		cameraAnimation[m_animName].speed = Mathf.SmoothDamp(cameraAnimation[m_animName].speed, m_targetAnimSpeed, ref m_targetAnimSpeedVel, 0.5f);
		
		// The smoothing time itself eases toward m_smoothTime, over 0.8 s normally and 0.02 s
		// after MoveToFrame, so switching modes doesn't jump in responsiveness.
		m_smoothedSmoothTime = Mathf.SmoothDamp(m_smoothedSmoothTime, m_smoothTime, ref m_smoothedSmoothVel, m_smoothedSmoothSmoothTime);
		
		float distToTarget = Mathf.Clamp( Vector3.Distance(followObject.position, m_targetT.position), 0f, m_maxDistance );
		
		float targetTime;
		if(m_lockFollower) {
			// Dividing a frame number by the clip's frame rate gives seconds. For example, frame
			// 30 at 30 fps is time 1.
			targetTime = m_targetFrame / cameraAnimation.clip.frameRate;
		} else {
			// The mapping is reversed and linear. With a 4 s clip, a distance of 198 gives 0 s, 99
			// gives 2 s and 0 gives 4 s.
			targetTime = map(distToTarget, m_maxDistance, 0f, 0f, m_animLength);
		}
		
		cameraAnimation[m_animName].time = Mathf.SmoothDamp(cameraAnimation[m_animName].time, targetTime, ref m_animTimeVelocity, m_smoothedSmoothTime);
		
		// Sample applies the clip at the time set above even though its speed is near zero, which
		// is what moves the camera.
		cameraAnimation.Sample();
	}

	public void MoveToFrame(int targetFrame, float time) {		
		m_lockFollower = true;
		m_smoothTime = time;
		
		m_smoothedSmoothSmoothTime = 0.02f;		
		m_targetFrame = targetFrame;	
	}
	
	public void Reset() {		
		m_lockFollower = false;
		
		m_smoothedSmoothSmoothTime = 0.8f;
		m_smoothTime = smoothTime;
	}
	
	private float map(float s, float a1, float a2, float b1, float b2) {
		// Linearly remaps s from the range a1..a2 onto b1..b2.
		return b1 + (s-a1)*(b2-b1)/(a2-a1);
	}
}
