/*
 * Runs on every render, both in the editor and in play. Each time, it copies the three adjustment
 * positions into the sibling GenericWeapon. Outside play it applies the stored hand poses to the
 * hand transforms; in play it reads the hands' current poses back into those fields.
 */
using UnityEngine;

[ExecuteInEditMode] 
public class WeaponFacilitator : BaseBehaviour {

	public Transform leftHand;
	public Vector3 leftHandPosition;
	public Quaternion leftHandRotation;

	public Transform rightHand;
	public Vector3 rightHandPosition;
	public Quaternion rightHandRotation;

	public Vector3 posCenter;
	public Vector3 posUp;
	public Vector3 posDown;
	public GenericWeapon gw;
	void OnRenderObject() 
	{
		if(!Application.isPlaying)
		{
			// A call that only finds the weapon or the left hand applies nothing, so values take
			// effect from the next render. rightHand is never looked up and must be assigned in
			// the inspector.
			if(!gw) {gw = gameObject.GetComponent<GenericWeapon>(); }
			else 
			{
				gw.weaponAdjustmentFinalPositionCenter = posCenter;
				gw.weaponAdjustmentFinalPositionUp = posUp;
				gw.weaponAdjustmentFinalPositionDown = posDown;

				if(!leftHand){leftHand = transform.FindChild("Weapon/Weapon_Base_Jnt/Weapon_Barrel_Jnt");}
				else
				{ 
					leftHand.localPosition = leftHandPosition;
					leftHand.localRotation = leftHandRotation;
					rightHand.localPosition = rightHandPosition;
					rightHand.localRotation = rightHandRotation;
				}
			}
		}
		else
		{
			if(!gw) {gw = gameObject.GetComponent<GenericWeapon>(); }
			else 
			{
				gw.weaponAdjustmentFinalPositionCenter = posCenter;
				gw.weaponAdjustmentFinalPositionUp = posUp;
				gw.weaponAdjustmentFinalPositionDown = posDown;

				if(!leftHand){leftHand = transform.FindChild("Weapon/Weapon_Base_Jnt/Weapon_Barrel_Jnt");}
				else
				{ 
					leftHandPosition = leftHand.localPosition;
					leftHandRotation = leftHand.localRotation;
					rightHandPosition = rightHand.localPosition;
					rightHandRotation = rightHand.localRotation;
				}
			}
		}
	}
}
