/*
 * Loads the scene named EndScene when any collider enters this object's trigger.
 */
using UnityEngine;

public class EndTriggerScript : MonoBehaviour {

	void OnTriggerEnter () {
		Application.LoadLevel("EndScene");
	}
}
