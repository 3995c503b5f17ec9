using UnityEngine;

/// <summary>
/// Animator parameter ids, hashed once on Awake.
/// </summary>
public class DoneHashIDs : MonoBehaviour
{
	public int speedFloat;
	public int angularSpeedFloat;

	void Awake ()
	{
		speedFloat = Animator.StringToHash("Speed");
		angularSpeedFloat = Animator.StringToHash("AngularSpeed");
	}
}
