using UnityEngine;
using System;

[RequireComponent (typeof(BoxCollider))]
[RequireComponent (typeof(Rigidbody))]
public class CharacterMotorPhysicsScript : MonoBehaviour {
	
	/// <summary>
	/// Set by OnCollisionStay and cleared at the end of each FixedUpdate, so it reflects the last
	/// physics step's contacts.
	/// </summary>
	public bool Grounded
	{
		get { return grounded; }
	}
	private bool grounded = false;
	
	// Character's running base speed. 
	public float speed = 10.0f;
	// Gravity! Pull together now!
	public float gravity = 10.0f;
	// Max velocity change! This is for aerodynamics!
	public float maxVelocityChange = 10.0f;
	// This lets teh character jump
	public bool canJump = true;
	// How scary do you want your jumps to be?
	public float jumpHeight = 2.0f;
	public float doubleJumpRatio = 0.5f; // Coeff of the double jump
	
	private bool _doubleJump = false;
	private bool _hasDoubleJumped = false;
	
	// Character's sprint added force
	public float sprintRatio = 10.0f;
	public float sprintDuration = 1; // take .x seconds to deplet all the sprint
	
	// Character's sprint reload custom rate
	public float sprintReloadRate = 1;
	// Character's sprint consume custom rate
	public float sprintConsumeRate = 1f;
	
	// Ugly var to act like a static for the sprint duration
	private float sprintCurrentDuration;
	
	// FOV stuff

	public float sprintFOV; // Max offset of the FOV
	public float sprintFOVCoeffON; // Coeff to control the speed to increase the fov
	public float sprintFOVCoeffOFF; // Coeff to control the speed to decrease the fov
	
	private float baseFOV;
	private float currentFOV;
	
	// Dirty variable for blocking a directional controle
	private Vector3 _lockDirection;
	private bool _canUpdateDirection = true;
	
	// Store the last coordinates of a ground to have a comparaison on HitGround
	private Vector3 _lastHighestValue = Vector3.zero;
	
	private WeaponScript _weapon;
	
	/******************* SHOW AND TELL BLOC **************************************/
	/* These variable are accessible from GameObject who is attached to the character */
	
	/* Interface to move the player */	
	[NonSerialized]
	public Vector3 _inputMoveDirection = Vector3.zero;
	
	/* Store the number of time the player asked to jump */
	[NonSerialized]
	public int _inputJump = 0;
	
	/* Store the value of the sprint button */
	[NonSerialized]
	public bool _inputSprint = false;
	
	/* Says if the player is sprinting or not */
	[NonSerialized]
	public bool _isSprinting = false;
	
	/* Event call when the character jumped */
	public System.Action Jumped;
	
	/* Event call when the character double jumped */
	public System.Action DoubleJumped;
	
	/* Event call when the character hits a wall, pass the player velocity */
	public System.Action<float> HitWall;
	
	/* Event call when the character hits a ground, pass the inertia */
	public System.Action<float> HitGround;
	
	void Awake () {
		Screen.showCursor = true;
		// Rotation is frozen and built-in gravity is off; FixedUpdate applies its own gravity
		// force.
		rigidbody.freezeRotation = true;
		rigidbody.useGravity = false;
		sprintCurrentDuration = sprintDuration;
		_inputJump = 0;
		
		// Needs a main camera at wake; sprint widens the view from this base.
		baseFOV = Camera.mainCamera.fieldOfView;
		currentFOV = 0;
		
		// Empty handlers let the events fire with no subscribers.
		Jumped += () => {};
		DoubleJumped += () => {};
		HitWall += x => {};
		HitGround += x => {};
		
		_weapon = GetComponent<WeaponScript>();
	}
	
	void FixedUpdate () {
		// Calculate how fast we should be moving
		Vector3 targetVelocity = Vector3.zero;
		
		targetVelocity += transform.rotation * _inputMoveDirection;
		
		// Apply a force that attempts to reach our target velocity
		targetVelocity *= speed;
		
		// Against a wall, the move is turned into the contact normal's frame and any part opposite
		// the normal is zeroed before turning back.
		if(!_canUpdateDirection)
		{
			targetVelocity = Quaternion.FromToRotation(_lockDirection,Vector3.right) * targetVelocity;
			
			if(targetVelocity.x < 0)
				targetVelocity.x = 0;
			
			targetVelocity = Quaternion.FromToRotation(Vector3.right,_lockDirection) * targetVelocity;
		}
		
		
		/**** SPRINT ZONE AND STUFFS ****/
			
		if(grounded)
		{
			
			if (_inputSprint)
				_isSprinting = true;
		  	else
				_isSprinting = false;
			
			// Tracks the peak of the current airborne phase; while grounded it follows the
			// position.
			_lastHighestValue = transform.position;
			
		} else if (_lastHighestValue.y < transform.position.y)
		{
			_lastHighestValue = transform.position;
		}
		
		if (sprintCurrentDuration > 0 && _isSprinting)
		{
			// Sprint adds sprintRatio times the base move: speed 10 and ratio 10 give 110 instead
			// of 10.
			targetVelocity = targetVelocity + transform.rotation * _inputMoveDirection * speed * sprintRatio;
			
			if(grounded)
			{
					sprintCurrentDuration -= sprintConsumeRate * Time.deltaTime;
				
				// FOV TIME;
				currentFOV += sprintFOV * Time.deltaTime * sprintFOVCoeffON;
			} else
			{
				// In the air the stock stays at 0.1, so sprint holds until landing, when
				// _isSprinting is next updated.
				sprintCurrentDuration = 0.1f; // sinon y a un poc des animations de merde ^^ MAIS C'EST MAL TERRIBLE CA!
			}
		}
		else
		{	
			if (!_isSprinting)
			{
				// Refills only while not sprinting and caps at sprintDuration: 0.95 plus 0.1 gives
				// 1.
				if (sprintCurrentDuration + sprintReloadRate * Time.deltaTime <= sprintDuration)
				{
					sprintCurrentDuration += sprintReloadRate * Time.deltaTime;
				}
				else
				{
					sprintCurrentDuration = sprintDuration;
				}
			}
			// FOV TIME;
			currentFOV -= sprintFOV * Time.deltaTime * sprintFOVCoeffOFF;
		}
		
		// The offset stays within 0..sprintFOV; the camera is left alone while iron sights are on.
		currentFOV = Mathf.Clamp(currentFOV,0,sprintFOV);
		if(_weapon == null || !_weapon._ironSight)
			Camera.mainCamera.fieldOfView = baseFOV + currentFOV;
		
		/**** ENDS ****/
			
			
		// Calculate the jump force
		
		Vector3 velocity = rigidbody.velocity;
		
		// Apply a force that attempts to reach our target velocity
		Vector3 velocityChange = (targetVelocity - velocity);
		velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
		velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
		// Only horizontal velocity is steered, each axis by at most maxVelocityChange per step.
		velocityChange.y = 0;
		rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
		
		if(grounded)
		{		
			// Jump
			if (canJump && _inputJump > 0) {
				
				// Pending jump requests are consumed only on the ground.
				_inputJump = 0;
				rigidbody.velocity = rigidbody.velocity + new Vector3(0, CalculateJumpVerticalSpeed(), 0);
				Jumped();
			}
		}
		else if(_doubleJump)
		{
			DoubleJumped();
			
			// Gets the reduced speed because _doubleJump is still true here, so it must be cleared
			// after this call.
			rigidbody.velocity = rigidbody.velocity + new Vector3(0, CalculateJumpVerticalSpeed(), 0);
			_doubleJump = false; // on réinitialise le double jump
			
		}
		
		// Scaled by mass so gravity acts as an acceleration of the same size for any mass.
		rigidbody.AddForce(new Vector3 (0, -gravity * rigidbody.mass, 0));
		
		// Store for the next iteration
		grounded = false;
		// Both are re-set by collision callbacks only while the contact lasts.
		_canUpdateDirection = true;
	}
	
	/// <summary>
	/// v = sqrt(2gh): height 2 and gravity 10 give about 6.32; ratio 0.5 gives about 4.47 for the
	/// double jump.
	/// </summary>
	private float CalculateJumpVerticalSpeed () {
		// From the jump height and gravity we deduce the upwards speed 
		// for the character to reach at the apex.
		if(!_doubleJump)
			return Mathf.Sqrt(2 *jumpHeight * gravity);
		else
			return Mathf.Sqrt(2 * jumpHeight * doubleJumpRatio * gravity);
	}
	
	void OnCollisionStay (Collision collision) {
		// Only the first contact is tested; a normal more than 0.1 upward counts as ground,
		// anything else as a wall.
		if(Vector3.Dot(collision.contacts[0].normal,Vector3.up) > 0.1f)
		{
			grounded = true;
			// Touching ground re-arms the double jump.
			_hasDoubleJumped = false; //on réinitialise le double jump potentiel on peu considérer qu'on est une autre étape
		} else {
			_lockDirection = collision.contacts[0].normal;
			_canUpdateDirection = false;
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		if(Vector3.Dot(collision.contacts[0].normal,Vector3.up) > 0.1f)
		{
			// Fall height is peak y minus landing y: falling from 7 to 2 passes 5.
			HitGround(_lastHighestValue.y - transform.position.y);
		} else
		{
			HitWall(collision.relativeVelocity.y);
		}
	}
	
	// Petit functions for scripting / not scripting
	public void addJump () {
		// On the ground this queues one jump; in the air it arms a single double jump until ground
		// is touched again.
		if(grounded)
			_inputJump = 1;
		else if (!_hasDoubleJumped)
		{
			_hasDoubleJumped = true;
			_doubleJump = true;
		}
	}


}
