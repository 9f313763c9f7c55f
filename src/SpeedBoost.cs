/*
 * When the boost starts, it adds a speed multiplier, 1.2 by default, to the root object's
 * rigidbody movement.
 */
using UnityEngine;

/// <summary>
/// Speed boost.
/// </summary>
public class SpeedBoost : GenericBoost
{
	private RigidbodyMovement rigidbodyMovement;
	public float speedMultiplier = 1.2f;

	private void Awake()
	{
		rigidbodyMovement = rootGameObject.GetComponentSafe<RigidbodyMovement>();
	}

	public override void OnStart()
	{
		// The modifier is registered under the key SpeedBoost.
		rigidbodyMovement.AddModifier("SpeedBoost", speedMultiplier);
	}
}
