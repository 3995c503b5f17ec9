using UnityEngine;

/// <summary>
/// Click-to-move character. The NavMeshAgent only plans the path; the script turns the rigidbody
/// and drives the animator speed.
/// </summary>
public class DonePlayerMovement : Singleton<DonePlayerMovement>
{

    public bool forceWalk = false;
    public InteractionBase currentEngagement;

    public GameObject meshObject; //Character

	private Transform m_t;
	private Vector3 m_destinationPos, m_movementDir;
	private float m_moveSpeed, m_destinationDist;
	private NavMeshAgent m_navAgent; //Nav Agent

	public Animator anim; // Reference to animator.
	private DoneHashIDs hash; // Reference to the HashIDs.
	
	public float turnSmoothing = 15f;	// A smoothing value for turning the player.
    public float speedDampTime = 0.1f;	// Damping for the speed parameter
	public float avgVelocity = 1.889f;	// The average velocity of the character on the nav mesh
		
	private bool m_moveOnClick = true;
	
	public bool moveOnClick {
		get {
			return m_moveOnClick;
		}
		set {
			m_moveOnClick = value;
		}
	}

	void Start ()
	{
		m_t = transform;
		m_navAgent = GetComponent<NavMeshAgent>();
		
		m_destinationPos = m_t.position;
		m_movementDir = Vector3.zero;

		anim = GetComponent<Animator>(); //Set Animator
        hash = GameObject.FindGameObjectWithTag(DoneTags.gameController).GetComponent<DoneHashIDs>(); //Set Hash
        
		//Manually move and rotate player
		m_navAgent.updatePosition = false;
		// Without this the agent would also move and turn the transform, fighting the animator and
		// rigidbody.
		m_navAgent.updateRotation = false;		
	}
	
	public void SetDestinationPos(Vector3 destinationPos) {
        Debug.Log("SET DESTINATION");
		m_navAgent.SetDestination(destinationPos);
		m_destinationPos = destinationPos;
		
		// With forceWalk, a scripted destination turns off click-to-move. A CursorSwitchObj exit
		// sets it true again.
		if(forceWalk) {
			moveOnClick = false;
		}
	}
	
	public void SetRotation(Quaternion destinationRot) {
	}
	
	public bool reachedDestination {
		get {
			// Arrival means the animator speed has damped to near zero, not the agent's remaining
			// distance.
			return anim.GetFloat(hash.speedFloat) <= 0.001f;
		}
	}

	/// <summary>
	/// Runs in the physics step because turning goes through rigidbody.MoveRotation.
	/// </summary>
	void FixedUpdate ()
	{
		MovementManagement (m_movementDir.x, m_movementDir.z); // Call the movement manager.
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(m_destinationPos, 0.25f);
	}
	
	void Update() {
		m_destinationDist = m_navAgent.remainingDistance;
		// Remaining distance is capped at 1 and zeroed below 0.25, so the last quarter unit counts
		// as stopped. For example, 0.6 gives 0.6 and 3 gives 1.
		m_moveSpeed = Mathf.Clamp(m_destinationDist, -1f, 1f);
		if(m_moveSpeed < 0.25f)
			m_moveSpeed = 0.0f;
		
		//Move to position on click
		if(Input.GetMouseButtonDown(0) && moveOnClick) {
			// A click during an engagement only tries to disengage; it never also sets a
			// destination.
			if(currentEngagement != null) {
				//Disengage current engagement
				currentEngagement.Disengage();
				return;
			} else {
				//Plane to raycast back to
				Plane playerPlane = new Plane(Vector3.up, m_t.position);
				
				//Mouse position world ray
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				float hitDist = 0.0f;
		
				if (playerPlane.Raycast (ray, out hitDist)) {
					//Move to hit point
					m_navAgent.SetDestination (ray.GetPoint (hitDist));
					m_destinationPos = ray.GetPoint (hitDist);
				}
			}
		}
		
		if(Mathf.Abs(m_moveSpeed) >= 0.0) {
			// desiredVelocity scaled by m_moveSpeed goes to zero once within 0.25 of the target.
			m_movementDir = m_navAgent.desiredVelocity * m_moveSpeed;
		}
	}
	
	void MovementManagement(float horizontal, float vertical)
	{
		//Make sure we don't rotate in an engagement
        if(currentEngagement != null && currentEngagement.engagementLocked)
            return;
		
		//Don't move out of these as they are left in the air correctly
		if(anim.GetCurrentAnimatorStateInfo(0).IsName("Walk Down Stairs") || anim.GetCurrentAnimatorStateInfo(0).IsName("Walk Up Stairs")) {
            return;
        }
		
		// Any non-zero direction turns toward it and eases speed toward 5.5. Zero sets speed to 0
		// at once, without damping.
		if(horizontal != 0f || vertical != 0f) {
			Rotating(horizontal, vertical);
			anim.SetFloat(hash.speedFloat, 5.5f, speedDampTime, Time.deltaTime);
		} else {
			anim.SetFloat(hash.speedFloat, 0f);
		}
	}
	
	void Rotating(float horizontal, float vertical)
	{
        // Create a new vector of the horizontal and vertical inputs.
		Vector3 targetDirection = new Vector3(horizontal, 0f, vertical);

        // Create a rotation based on this new vector assuming that up is the global y axis.
		Quaternion targetRotation = Quaternion.LookRotation(targetDirection, Vector3.up);

        // Create a rotation that is an increment closer to the target rotation from the player's rotation.
		Quaternion newRotation = Quaternion.Lerp(rigidbody.rotation, targetRotation, turnSmoothing * Time.deltaTime);

        // Change the players rotation to this new rotation.
		rigidbody.MoveRotation(newRotation);
	}
	
	/// <summary>
	/// Public overload used to face a given rotation.
	/// </summary>
	public void Rotating(Quaternion targetRotation)
	{
        // Create a rotation that is an increment closer to the target rotation from the player's rotation.
		Quaternion newRotation = Quaternion.Lerp(rigidbody.rotation, targetRotation, turnSmoothing * Time.deltaTime);

        // Change the players rotation to this new rotation.
		rigidbody.MoveRotation(newRotation);
	}
}
