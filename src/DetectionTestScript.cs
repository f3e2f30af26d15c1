/*
 * Logs every frame whether target lies within angle degrees of forward and is unobstructed, and
 * draws the view cone's edges as debug lines.
 */
using UnityEngine;

public class DetectionTestScript : MonoBehaviour {

	public Transform target;
	public float angle;
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
		if(OnSight())						
			Debug.Log("On sight");
		else
			Debug.Log("! on sight");
	}
	
	bool OnSight()
	{
		Vector3 relative = transform.worldToLocalMatrix.MultiplyPoint3x4(target.position);
		
		Debug.Log(relative.ToString());
		// Compares the cosine of the horizontal angle to target, ignoring height, against
		// cos(angle); with angle 45, a local point (1,0,2) gives 0.894 > 0.707 and passes.
		if (relative.z/ Mathf.Sqrt(relative.x*relative.x + relative.z*relative.z) > Mathf.Cos (Mathf.Deg2Rad*angle))
		{
			RaycastHit[] hits;
			Ray r = new Ray(transform.position,target.position - transform.position);
			Debug.DrawRay(transform.position, target.position - transform.position);
			hits = Physics.RaycastAll(r,float.PositiveInfinity,1 << LayerMask.NameToLayer("DetectionRay"));
			RaycastHit targetHit = new RaycastHit();
			RaycastHit wallHit = new RaycastHit();
			
			// Keeps the target's hit and the nearest non-trigger hit on anything else; the target
			// counts as seen only if hit and closer than that nearest blocker.
			foreach(RaycastHit hit in hits)
			{
				if(!hit.collider.isTrigger)
				{	
					if(hit.transform == target)
						targetHit = hit;
					else if (wallHit.collider == null || wallHit.distance > hit.distance)
						wallHit = hit;
				}
			}
			return targetHit.collider != null && (wallHit.collider == null || targetHit.distance < wallHit.distance);
		}
		return false;
	}
	
	void OnGUI () {
		Debug.DrawLine(transform.position, transform.position + transform.rotation*Quaternion.Euler(0, -angle, 0) * Vector3.forward * 10);
		Debug.DrawLine(transform.position, transform.position + transform.rotation*Quaternion.Euler(0, angle, 0) * Vector3.forward * 10);
	}
	
}
