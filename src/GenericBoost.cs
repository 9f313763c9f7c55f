using UnityEngine;

/// <summary>
/// Generic boost.
/// </summary>
public abstract class GenericBoost : BaseBehaviour
{
	/// <summary>
	/// Raises the start event.
	/// </summary>
	public virtual void OnStart()
	{
	}	
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	public virtual void OnUpdate()
	{
	}
}
