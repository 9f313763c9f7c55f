/*
 * Passive item that doubles weapon damage while activated. ApplyEffect and RemoveEffect only show
 * or hide the particle effect, and Update pushes the damage state to the player's WeaponChooser
 * subtree.
 */
using UnityEngine;

public class ITM_DoubleDamage : ITM_PassiveItem
{
	public GameObject doubleDamageFx;
	
	private GameObject weapons;

	private float damageModifier = 2;

	void Start ()
	{
		doubleDamageFx.particleSystem.Play();
		weapons = rootGameObject.GetComponentInChildrenSafe<WeaponChooser> (true).gameObject;
	}

	public override void ApplyEffect ()
	{
		base.ApplyEffect ();
		
		doubleDamageFx.SetActive (true);
		
		if (doubleDamageFx.particleSystem)
			doubleDamageFx.particleSystem.Play ();
	}
	
	public override void RemoveEffect ()
	{
		base.RemoveEffect ();
		
		doubleDamageFx.SetActive(false);
	}

    /// <summary>
    /// Broadcasts every frame rather than once per toggle, so weapons that appear later still
    /// receive SetDamageModifier(2); while inactive, SetDefaultDamage is broadcast every frame
    /// instead.
    /// </summary>
    void Update()
    {
        if (weapons)
        {
            if (activated)
            {
                weapons.BroadcastMessage("SetDamageModifier", damageModifier, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                weapons.BroadcastMessage("SetDefaultDamage", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
