/*
 * Reparents this object under objectToAttach at start, optionally snapping it to the new parent's
 * origin and orientation, and logs a warning if no parent is assigned.
 */
using UnityEngine;

/// <summary>
/// Attachs the specified object to 'objectToAttach' at start.
/// </summary>
public class AttachOnStart : BaseBehaviour
{
	public Transform objectToAttach;
	public bool resetPosition;
	public bool resetRotation;
	
	void Start()
	{
		if (objectToAttach)
		{
			// Assigning the parent keeps the world pose; the reset flags then zero the local
			// offset and rotation.
			transform.parent = objectToAttach;
			if (resetPosition)
			{
				transform.localPosition = Vector3.zero;
			}
			if (resetRotation)
			{
				transform.localRotation = Quaternion.identity;
			}
		} 
		else
		{
			Debug.LogWarning("AttachOnStart : No 'objectToAttach' Parameter on object " + name);
		}
	}
}
