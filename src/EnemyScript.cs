using UnityEngine;

[RequireComponent(typeof(Animation))]
public class EnemyScript : MonoBehaviour {
	
	public enum BehaviourEnum {
		Idle,
		Active,
		Stunned,
		Bursting
	};
	
	// A Switchable Scrit to handle when the enemy is stunned or not
	public SwitchableScript _switchableObject;
	
	// A burst script to help detecting that the player is thrown away
	public BurstScript _burstObject;
	
	// Variables about the detection of the player
	public float _detectionRadius;
	/// <summary>
	/// Half-angle in degrees; 360 or more disables the cone test.
	/// </summary>
	public float _detectionAngle;
	/// <summary>
	/// Local look direction, rotated onto forward before the cone test.
	/// </summary>
	public Vector3 _detectionDirection;
	
	// Variable about the duration that was taken from the last time the player was seen
	public float _timeToLoseSight = 5f;
	private float _lastSight;
	
	// Variable about the "state machine"
	private BehaviourEnum _currentBehaviour;
	/// <summary>
	/// Virtual so subclasses can react; every state change in this class goes through it.
	/// </summary>
	public virtual BehaviourEnum CurrentBehaviour {
		get { return _currentBehaviour; }
		set { _currentBehaviour = value; }
	}
	
	/// <summary>
	/// Needs a CharacterMotorPhysicsScript in the scene at Awake; the first one found becomes the
	/// target.
	/// </summary>
	public virtual void Awake()
	{
		// _playerTarget is where the player is
		_playerTarget = (FindObjectOfType(typeof(CharacterMotorPhysicsScript)) as CharacterMotorPhysicsScript).transform;
	}
	
	/* some events to handle the state machine */
	public virtual void Start () {
		if(_switchableObject != null)
		{
			// A stunned enemy has its burst disabled so it cannot throw the player; switching on
			// returns to Idle.
			_switchableObject.SwitchOff += () => { CurrentBehaviour = BehaviourEnum.Stunned;
				if(_burstObject != null) _burstObject.enabled = false;};
			_switchableObject.SwitchOn += () => { CurrentBehaviour = BehaviourEnum.Idle;
				if(_burstObject != null) _burstObject.enabled = true;};
		}
		
		if(_burstObject != null)
		{
			_burstObject.Burst += () => CurrentBehaviour = BehaviourEnum.Bursting;
			// The end of a burst leaves a stun in place.
			_burstObject.ResetBurst += () => { if(CurrentBehaviour != BehaviourEnum.Stunned)
										   CurrentBehaviour = BehaviourEnum.Idle;};
		}
	}

	/* calls the corresponding behaviour */
	public virtual void Update () {
		switch(CurrentBehaviour) {
			case BehaviourEnum.Idle : IdleUpdate();
				break;
			case BehaviourEnum.Active : ActiveUpdate();
				break;
			case BehaviourEnum.Stunned : StunnedUpdate();
				break;
			case BehaviourEnum.Bursting : BurstingUpdate();
				break;
			default:
				break;
		}
	}
	
	
	/* An idle enemy tries to detect the player */
	public virtual void IdleUpdate() {
		// Leaving Idle needs both sight and the ready check, which subclasses can override to hold
		// activation.
		if(OnSight() && ReadyToActive())
		{
			_lastSight = Time.time;
			CurrentBehaviour = BehaviourEnum.Active;
		}
	}
	
	
	/* An active enemy tries to detect the player */
	public virtual void ActiveUpdate() {
		if(!OnSight())
		{	// We need to have a certain time after losing sight of the player
			// without having see him for taking back the idle mode
			if(_lastSight + _timeToLoseSight < Time.time)
			{
				CurrentBehaviour = BehaviourEnum.Idle;
			}
			
		} else
		{
			_lastSight = Time.time;
		}
	}
	
	public virtual void StunnedUpdate() {
		
	}
	
	public virtual void BurstingUpdate() {
		
	}
	
	/* Test if the player is on the sight of the enemy */
	public virtual bool OnSight()
	{
		// If the player is too far away, then the enemy can't see him
		if((_playerTarget.position - transform.position).sqrMagnitude > 
		   _detectionRadius * _detectionRadius)
			return false;
		
		// Calculate the instruction for the local coordinate of the enemy
		Vector3 relative = transform.worldToLocalMatrix.MultiplyPoint3x4(_playerTarget.position);
		
		// Transpose the instruction for a "forward" local coordinate 
		relative =  Quaternion.FromToRotation(_detectionDirection,Vector3.forward) * relative;
		
		// If the player is not in the direction of the enemy, then he can't see him
		if(_detectionAngle < 360 && relative.z / Mathf.Sqrt(relative.x*relative.x + relative.z*relative.z) 
			< Mathf.Cos (Mathf.Deg2Rad * _detectionAngle))
			return false;
		
		// Stock all the colliders he can into a RaycastHit array
		RaycastHit[] hits;
		Ray r = new Ray(transform.position,_playerTarget.position - transform.position);
		Debug.DrawRay(transform.position, _playerTarget.position - transform.position);
		// Unbounded ray, all layers; hit order is not guaranteed, so the nearest wall is searched
		// explicitly.
		hits = Physics.RaycastAll(r);
		RaycastHit targetHit = new RaycastHit();
		RaycastHit wallHit = new RaycastHit();
		
		foreach(RaycastHit hit in hits)
		{
			// Triggers neither block sight nor count as the player.
			if(!hit.collider.isTrigger)
			{	
				if(hit.transform == _playerTarget)
					targetHit = hit;
				else if (wallHit.collider == null || wallHit.distance > hit.distance)
					wallHit = hit;
			}
		}
		// Seen only if the player was hit and no solid collider lies closer.
		return targetHit.collider != null && 
				(wallHit.collider == null || targetHit.distance < wallHit.distance);
	}
	
	/* Allow the enemy to say if it's ready for active, could be overriden for special
	   cases */
	public virtual bool ReadyToActive()
	{
		return true;
	}
	
	/* Visual debugger for the enemy detection angle */
	void OnGUI () {
		Debug.DrawLine(transform.position, transform.position + 
			transform.rotation*Quaternion.FromToRotation(Vector3.forward,_detectionDirection) * Quaternion.Euler(0, -_detectionAngle, 0) * Vector3.forward * _detectionRadius);
		Debug.DrawLine(transform.position, transform.position + 
			transform.rotation*Quaternion.FromToRotation(Vector3.forward,_detectionDirection) * Quaternion.Euler(0, _detectionAngle, 0) * Vector3.forward * _detectionRadius);
	}
	
	/// <summary>
	/// Set in Awake; subclasses read it.
	/// </summary>
	protected Transform _playerTarget;
	
	
}
