using UnityEngine;

public class SkinnedCustomization : BaseBehaviour 
{
	// original Joints without skin
	public Transform original;

	// original Joints recorded
	private Transform[] originalJoints;

	// Equip CustomizationSet
	private void EquipCustomization(Transform target)
	{
		// Collects the original hierarchy including its own root, so the root itself can be
		// reparented onto a target joint.
		originalJoints = original.GetComponentsInChildren<Transform>();
		Transform[] targetJoints = target.GetComponentsInChildren<Transform>();

		// relocate and reparent joints
		foreach (var originalJoint in originalJoints)
		{
			foreach (var targetJoint in targetJoints)
			{
				// Substring match, so an original joint is attached to the first target joint
				// whose name it contains; target order decides ties.
				if(originalJoint.name.Contains(targetJoint.name))
				{
					originalJoint.parent = targetJoint;
					originalJoint.localPosition = Vector3.zero;
					originalJoint.localRotation = Quaternion.identity;
					break;
				}
	
			}
		}
	}
	
	// Unequip CustomizationSet
	private void UnequipCustomization()
	{
		// destroy target equipped joints
		for (int i = 0; i < originalJoints.Length; i++)
		{
			// Entries already destroyed with a parent compare equal to null in Unity and are
			// skipped.
			if(originalJoints[i]!=null)
			{
				Destroy(originalJoints[i].gameObject);
			}
		}
	}
}
