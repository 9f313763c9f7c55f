/*
 * Base class for radar targets. Subclasses add themselves to a shared static list, and each
 * instance removes itself when destroyed. The radar, direction and distance queries report nothing
 * unless overridden.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Trackable : BaseBehaviour 
{
	public static List<Trackable> trackableObjects = new List<Trackable>();
	
	public bool isEnemy;

	public virtual bool AppearsOnRadar()
	{
		return false;
	}
	
	public virtual Vector3 Direction()
	{
		return Vector3.zero;
	}
	
	public virtual float Distance()
	{
		return 0;
	}

	void OnDestroy ()
	{
		RemoveTrackable(this);
	}
	
	public static void AddTrackable (Trackable t) 
	{
		trackableObjects.Add(t);
	}
	
	public static void RemoveTrackable (Trackable t) 
	{
		trackableObjects.Remove(t);
	}

}
