using UnityEngine;
using System.Collections;

/* Script destroying the GameObject it is attached to after "_seconds" seconds */
public class DestroyInSecondsScript : MonoBehaviour {
	public float _seconds = 1;
	
	void Start () {	
		StartCoroutine("ToDestroy");
	}
	
	/* Coroutine to destroy the GameObject */
	IEnumerator ToDestroy()
	{
		// Uses _seconds as read at Start, so later changes do not shorten or extend the lifetime.
		yield return new WaitForSeconds(_seconds);
		Destroy(gameObject);
	}
	
	/* Stop the ToDestroy coroutine on destruction */
	void OnDestroy()
	{
		StopCoroutine("ToDestroy");
	}
}
