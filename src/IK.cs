/*
 * Drives Animator IK for the hands and gaze, but only during the IK pass of the SHOOT animation
 * layer. On that pass it applies the public weights, moves each hand goal to its target transform
 * if one is set, and aims the look-at at a point built from aim.mousePosition. Aim and
 * HeadRotationController are read from the root in Start, so look-at needs both on the root
 * object. ikActive gates everything: fear messages turn it off and back on, and while it is off
 * every IK pass zeroes all weights.
 */
using UnityEngine;

[RequireComponent (typeof (Animator))]

public class IK : BaseBehaviour 
{
	protected Animator avatar;
	public Aim aim;
	public HeadRotationController hrc;
	
	public bool ikActive = false;
	public Transform leftHandObj = null;
	public Transform rightHandObj = null;
	public Transform lookAtObj = null;
	public float zOffset = 20;
	public float leftHandWeightPosition = 1;
	public float leftHandWeightRotation = 1;
	public float rightHandWeightPosition = 1;
	public float rightHandWeightRotation = 1;
	public float lookAtWeight = 1;
	public float lookAtWeightBody = 0.6f;
	public float lookAtWeightHead = 0.6f;

	void Start () 
	{
		avatar = GetComponent<Animator>();
		// Both lookups go through transform.root rather than this object, so the components are
		// shared with other scripts on the character root.
		aim = transform.root.GetComponent<Aim>();  
		hrc = transform.root.GetComponent<HeadRotationController>();
	}    
	
	void OnAnimatorIK(int layerIndex)
	{        
		if(avatar) 
		{
			if(ikActive) 
			{
				// Other layers' IK passes fall through untouched while ikActive is true, so goals
				// set here come only from the shoot layer.
				if(layerIndex == (int)ANIMATION_LAYERS.SHOOT)
				{
					avatar.SetIKPositionWeight(AvatarIKGoal.LeftHand,leftHandWeightPosition);
					avatar.SetIKRotationWeight(AvatarIKGoal.LeftHand,leftHandWeightRotation); 
					avatar.SetIKPositionWeight(AvatarIKGoal.RightHand,rightHandWeightPosition);
					avatar.SetIKRotationWeight(AvatarIKGoal.RightHand,rightHandWeightRotation); 

					avatar.SetLookAtWeight(lookAtWeight,lookAtWeightBody,lookAtWeightHead);

					if(leftHandObj != null)
					{
						avatar.SetIKPosition(AvatarIKGoal.LeftHand,leftHandObj.position);
						avatar.SetIKRotation(AvatarIKGoal.LeftHand,leftHandObj.rotation);
					}
					
					if(rightHandObj != null)
					{
						avatar.SetIKPosition(AvatarIKGoal.RightHand,rightHandObj.position);
						avatar.SetIKRotation(AvatarIKGoal.RightHand,rightHandObj.rotation);
					}
					
					if(lookAtObj != null)
					{
						// Look-at uses lookAtObj's first child, pushed along z by distance ×
						// zOffset × hrc.orientation; e.g. distance 3, zOffset 20, orientation 1
						// gives +60 on z.
						avatar.SetLookAtPosition(lookAtObj.GetChild(0).position + new Vector3(0,0,Vector3.Distance(transform.position, aim.mousePosition) * zOffset * hrc.orientation));
					}
					else
					{
						avatar.SetLookAtPosition(aim.mousePosition + new Vector3(0,0, Vector3.Distance(transform.position, aim.mousePosition) * zOffset)); //Olhar p onde a camera aponta
					}
				}
			} 
			else 
			{          
				// Runs on every layer's IK pass while inactive, so no leftover weight from the
				// shoot layer keeps pulling the limbs.
				avatar.SetIKPositionWeight(AvatarIKGoal.LeftHand,0);
				avatar.SetIKRotationWeight(AvatarIKGoal.LeftHand,0); 
				avatar.SetIKPositionWeight(AvatarIKGoal.RightHand,0);
				avatar.SetIKRotationWeight(AvatarIKGoal.RightHand,0); 
				avatar.SetLookAtWeight(0);      
			}
		}
	}

	void OnFearBegin()
	{
		ikActive = false;
	}
	
	void OnFearEnd()
	{
		ikActive = true;
	}       
}    
