/*
 * Handles a first-person weapon's firing and aim toggle. Shoot spawns a muzzle effect attached to
 * the weapon, casts a ray from the screen centre through the main camera, spawns an impact at the
 * nearest non-trigger hit, calls Switch on any SwitchableScript there, and plays a reload gauge
 * animation. IronSight plays the weapon and camera clips forward or backward depending on
 * _ironSight, swaps the aim sounds, flips the flag and passes the new state to a child HUDScript.
 */
using UnityEngine;

public class WeaponScript : MonoBehaviour
{
	
	public float  	_timeToReload;
	
	public GameObject  _weapon;
	public GameObject	_weaponGauge;
	
	public GameObject _fxFire;
	public GameObject _fxImpact;	
	
	public AudioSource _sfxIronSightOn;
	public AudioSource _sfxIronSightOff;
	
	public bool	_ironSight;
	
	public void Shoot()
	{
		if ( _fxFire != null )
		{
		    // Set the position of the fxfire.
	        Vector3 pos = Vector3.zero;
		    // Offsets the effect half the collider's z size forward of the weapon's local origin.
		    pos.z = _weapon.collider.bounds.size.z * 0.5f;
			
			GameObject fx = (GameObject)Instantiate ( _fxFire, _weapon.transform.localToWorldMatrix.MultiplyPoint3x4(pos), _weapon.transform.rotation );
			fx.transform.parent = _weapon.transform;
		}
		
		// look for the closest object hit.
		Ray ray;
		RaycastHit[] hits;
		RaycastHit closest;
		
		ray = Camera.mainCamera.ScreenPointToRay(new Vector3(Screen.width * 0.5f,Screen.height * 0.5f,0.0f));
		hits = Physics.RaycastAll(ray);
		closest = new RaycastHit();
		// Hits at 10000 or farther never win; if none qualifies, closest.collider stays null,
		// which the checks below rely on.
		closest.distance = 10000.0f;
		
		foreach( RaycastHit hit in  hits )
		{
			if ( !hit.collider.isTrigger && hit.distance < closest.distance )
			{
				closest = hit;
			}
		}
		
		// instance an impact
		if ( closest.collider != null && _fxImpact != null )
		{
			Instantiate( _fxImpact, closest.point, Quaternion.FromToRotation ( Vector3.forward, closest.normal ) );
		}
		
		// is it a switchable game object...
		if ( closest.collider != null )
		if ( closest.collider.GetComponent<SwitchableScript>() != null )
		{
			closest.collider.GetComponent<SwitchableScript>().Switch();
		}
		
				
		// Play a reload animation
		if ( _weaponGauge != null && _timeToReload != 0.0f )
		{
			//because the anim is fixed lenght...
			_weaponGauge.animation["WeaponReload"].speed = 1.0f / _timeToReload;
			// Speed 1/_timeToReload stretches the clip, e.g. 2 seconds gives speed 0.5; zero is
			// skipped to avoid dividing by it.
			_weaponGauge.animation.Play("WeaponReload");
		}
	}
	
	public void IronSight()
	{
		// When already aimed, speed -1 plays the clip backward to leave the sight.
		_weapon.animation["go_ironsight"].speed = (_ironSight) ? -1 : 1;
		Camera.mainCamera.animation["CameraIronSight"].speed = (_ironSight) ? -1 : 1;
		
		if ( _ironSight )
		{
			// Reverse playback must start at the clip's end, or it would begin at time 0 and end
			// at once.
			_weapon.animation["go_ironsight"].time = _weapon.animation["go_ironsight"].length;
			Camera.mainCamera.animation["CameraIronSight"].time = Camera.mainCamera.animation["CameraIronSight"].length;
			if ( _sfxIronSightOff != null ) { _sfxIronSightOff.Play(); }
			if ( _sfxIronSightOn != null ) { _sfxIronSightOn.Stop(); }
		}
		else
		{
			if ( _sfxIronSightOn != null ) { _sfxIronSightOn.Play(); }
			if ( _sfxIronSightOff != null ) { _sfxIronSightOff.Stop(); }
		}
		
		
		_weapon.animation.Play("go_ironsight");		
		Camera.mainCamera.animation.Play("CameraIronSight");
		// Flipped after the clips start, so the HUD receives the new state.
		_ironSight = !_ironSight;
		
		HUDScript h = GetComponentInChildren<HUDScript>();
		if ( h != null )
			h.IronSight(_ironSight);
	}
	
}
