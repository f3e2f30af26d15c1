/*
 * Spawns the assigned effect at this object's position whenever its SwitchableScript raises
 * SwitchOff.
 */
using UnityEngine;

[RequireComponent (typeof (SwitchableScript))]
public class DesactivateFeedbackScript : MonoBehaviour {
	
	public GameObject _desactivateSfx;
	
	void Start () {
		if(_desactivateSfx != null)
			GetComponent<SwitchableScript>().SwitchOff += () => {
							Instantiate(_desactivateSfx,transform.position,transform.rotation);
		};
		
	}
}
