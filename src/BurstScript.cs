using UnityEngine;
using System.Collections;

/* 
 * Script for entities that are throwing the player during a certain time 
 */
public class BurstScript : MonoBehaviour {
	public float _burstDuration = 2.0f; // Duration of the trow
	public float _burstDelay = 2.0f; // Delay before the next trow
	public float _burstForce = 10000f; // the thorwing force directed in the opposite direction
	public float _YConservation = 1.0f; // Coeff of the y-axis conservation (the bigger the higher he is sent)
	
	public System.Action Burst;
	public System.Action ResetBurst;
	private float _lastBurst;
	
	public GameObject _burstFX;
	
	void Awake()
	{
		// Empty handlers keep Burst and ResetBurst callable with no subscribers.
		Burst+= () => {};
		ResetBurst+= () => {};
		// Backdated by one delay so the very first contact can burst at once.
		_lastBurst = Time.time - _burstDelay;
	}

	void OnTriggerStay(Collider collider)
	{
		if(enabled)
			TryToBurst(collider);
	}

	void OnCollisionStay(Collision collision)
	{
		if(enabled)
			TryToBurst(collision.collider);
	}
	
	/* Function that always pushes the character but with a delay */
	void TryToBurst(Collider col)
	{
		// Only objects with the player motor are pushed, at most once per _burstDelay; the
		// collider must have a rigidbody.
		if (col.GetComponent<CharacterMotorPhysicsScript>() != null && 
        	_lastBurst + _burstDelay < Time.time) {
			
			/* We push him in the direction of the bursting object */
			Vector3 direction = col.transform.position - transform.position;
			// Scales the vertical share before normalizing: 0 pushes only horizontally, 2 doubles
			// the upward part.
			direction.y *= _YConservation;
			direction = direction.normalized;
			col.rigidbody.AddForce(direction * _burstForce);
			
			/* We update the last burst time */
			_lastBurst = Time.time;
			
			if(_burstFX != null)
				Instantiate(_burstFX,transform.position,transform.rotation);
			
			Burst();
			// ResetBurst fires _burstDuration seconds after each burst.
			StartCoroutine("BurstCoroutine");
		}
	}
	
	IEnumerator BurstCoroutine()
	{
		yield return new WaitForSeconds(_burstDuration);
		ResetBurst();
	}
	
	void OnDestroy() {
		StopCoroutine("BurstCoroutine");
	}

}
