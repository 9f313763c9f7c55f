/*
 * Each frame sets the local rotation to 90 degrees about X while the root's IK is active, and to
 * no rotation otherwise.
 */
using UnityEngine;

public class WeaponRotation : BaseBehaviour {

	IK ikScript;

	void Start () 
	{
		ikScript = rootGameObject.GetComponentInChildren<IK>();
	}

	void Update () 
	{
		if(ikScript.ikActive)
		{
			transform.localRotation = Quaternion.Euler(90, 0, 0);
		}	
		else
		{
			transform.localRotation = Quaternion.Euler(0, 0, 0);
		}
	}
}
