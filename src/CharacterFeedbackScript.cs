/*
 * Turns the motor's jump, double-jump and landing events into spawned sound objects, scales the
 * footstep animation by ground speed, and fades a wind sound in once the character has been
 * airborne long enough.
 */
using UnityEngine;

[RequireComponent(typeof (CharacterMotorPhysicsScript))]
public class CharacterFeedbackScript : MonoBehaviour {
	public GameObject _jumpsSfx;
	public GameObject _hitGroundSfx;
	public GameObject _hitGroundHardSfx;
	public GameObject _footStepSfx;
	public float _footStepSpeed;	
	private CharacterMotorPhysicsScript motor;
	public AudioSource _windSfx;
	private bool _windIsPlaying = false;
	private float _lastTimeOnEarth;
	
	public float _hightForImpact = 0.2f;
	public float _hightForHardImpact = 10f;
	public float _timeToEardTheSky = 1f;
	
	void Start () {
		motor = GetComponent<CharacterMotorPhysicsScript>();
		
		if(_jumpsSfx != null)
			motor.Jumped += () => Instantiate(_jumpsSfx,transform.position,transform.rotation);
		if(_jumpsSfx != null)
			motor.DoubleJumped += () => Instantiate(_jumpsSfx,transform.position,transform.rotation);
		// Both landing prefabs must be set; the argument is fall height, so 12 exceeds 10 for the
		// hard sound, 5 gets the normal one and 0.1 gets none.
		if(_hitGroundSfx != null && _hitGroundHardSfx != null)
			motor.HitGround += x => { if (x > _hightForHardImpact) {
										Instantiate(_hitGroundHardSfx,transform.position,transform.rotation);
									} else if(x > _hightForImpact) {
										Instantiate(_hitGroundSfx,transform.position,transform.rotation);
									} 
									};
		_lastTimeOnEarth = Time.time;
	}
	
	void Update()
	{
		// Do a little animation about the feet
		animation["FootStep"].speed = motor.Grounded ? rigidbody.velocity.sqrMagnitude * _footStepSpeed : 0;
		if(_windSfx != null)
		{
			if(motor.Grounded)
			{
				if(_windIsPlaying)
				{
					// Speed -1 plays the fade clip backwards to fade the wind out; a time of 0 is
					// moved to the clip's end so the reverse has frames to play.
					_windSfx.animation["FadeInAudio"].speed = -1;
					if(_windSfx.animation["FadeInAudio"].time == 0)
						_windSfx.animation["FadeInAudio"].time = _windSfx.animation.clip.length;
						_windSfx.animation.Play ("FadeInAudio");
					_windIsPlaying = false;
				}
				// Refreshed every grounded frame, so wind starts only after _timeToEardTheSky
				// seconds of continuous airtime.
				_lastTimeOnEarth = Time.time;
			} else if(!_windIsPlaying && _lastTimeOnEarth + _timeToEardTheSky < Time.time)
			{
				_windSfx.animation["FadeInAudio"].speed = 1;
				_windSfx.animation.Play ("FadeInAudio");
				_windIsPlaying = true;
			}
		}
		
	}
	
	// Called by animation to trigger a SFX
	public void PlayFootStep()
	{
		if(_footStepSfx != null)
			Instantiate(_footStepSfx,transform.position,transform.rotation);
	}
}
