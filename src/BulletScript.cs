using UnityEngine;
using System.Collections;

public class BulletScript : MonoBehaviour {
	
	void Start () {
		// Needs a BurstScript on this object; a burst it raises also destroys the bullet.
		GetComponent<BurstScript>().Burst += () => Destroy(this.gameObject);
		StartCoroutine("ToDestroy");
	
	}
	
	/* Coroutine to be sure that bullets are destroyed */
	IEnumerator ToDestroy()
	{
		yield return new WaitForSeconds(10);
		Destroy(gameObject);
	}
	
	/* Destroy the bullet if it hits something other than the player */
	void OnTriggerEnter(Collider col)
	{
		// Player hits are left to the burst, which then destroys the bullet.
		if (col.gameObject.layer != LayerMask.NameToLayer("Player"))
			Destroy(gameObject);
	}
	
	/* Stop the ToDestroy coroutine on destruction */
	void OnDestroy()
	{
		StopCoroutine("ToDestroy");
	}
}
