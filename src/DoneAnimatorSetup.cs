/*
 * Feeds speed and turn rate into the Animator with damping, turning an angle into a rate by
 * dividing by angleResponseTime.
 */
using UnityEngine;

public class DoneAnimatorSetup
{

    public float speedDampTime = 0.1f;
    public float angularSpeedDampTime = 0.7f;
    public float angleResponseTime = 0.6f;

	private Animator anim;
	private DoneHashIDs hash;


	public DoneAnimatorSetup(Animator animator, DoneHashIDs hashIDs)
	{
		anim = animator;
        hash = hashIDs;
	}
	
	
	public void Setup(float speed, float angle)
	{
        // For example, an angle of 0.3 with a response time of 0.6 gives an angular speed of 0.5.
        float angularSpeed = angle / angleResponseTime;
		anim.SetFloat(hash.speedFloat, speed, speedDampTime, Time.deltaTime);
		anim.SetFloat(hash.angularSpeedFloat, angularSpeed, angularSpeedDampTime, Time.deltaTime);
	}
}
