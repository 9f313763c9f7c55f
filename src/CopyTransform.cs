/*
 * Makes this object follow a target's world position and rotation every frame, and warns at start
 * if no target is assigned.
 */
using UnityEngine;

/// <summary>
/// Copy transform.
/// </summary>
public class CopyTransform : BaseBehaviour
{
	public Transform target;
	
	void Start()
	{
		if (!target)
		{
			Debug.LogWarning("CopyTransform : No 'target' Parameter on object " + name);
		}
	}
	
	void Update()
	{
		if (target)
		{
			transform.position = target.position;
			transform.rotation = target.rotation;
		}
	}
}
