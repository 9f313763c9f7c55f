using UnityEngine;

public class RobotGUIIK : BaseBehaviour 
{
	protected Animator avatar;		
	public Transform leftHandObj = null;	
	public Transform rightHandObj = null;	
	
	void Start () 
	{
		avatar = GetComponentSafe<Animator>();
	}
	
	/// <summary>
	/// Pins the left hand to leftHandObj at full IK weight; the right hand is not handled here.
	/// </summary>
	void OnAnimatorIK(int layerIndex)
	{		
		if(avatar)
		{
			//set the weight of the IK compared to animation
			avatar.SetIKPositionWeight(AvatarIKGoal.LeftHand,1);
			// Weights are set even without a target, and the IK then uses whatever goal it already
			// holds.
			avatar.SetIKRotationWeight(AvatarIKGoal.LeftHand,1);
			
			//set the position and the rotation of the left hand where the external object is
			if(leftHandObj != null)
			{
				avatar.SetIKPosition(AvatarIKGoal.LeftHand, leftHandObj.position);
				avatar.SetIKRotation(AvatarIKGoal.LeftHand,leftHandObj.rotation);
			}			
		}
	}			
}
