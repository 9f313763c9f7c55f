/*
 * Draws a weapon dial around the local player, plus the current weapon's ammo and icon.
 * SetupComponents finds the player's weapon chooser and player info, makes the dial follow the
 * player, and spawns one dial entry per weapon into a seven-slot array. Each LateUpdate, while the
 * chooser is changing and the player is alive, the available entries are laid out on an arc
 * centred on 270 degrees and the rest are hidden; otherwise all entries fade out. The ammo label
 * and icon are refreshed every frame from the chooser's current weapon.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// One dial slot: setup shows a weapon's icon and hotkey with active or inactive styling, and
/// StartFade and StopFading play or rewind its alpha tween while isFading records which was done
/// last.
/// </summary>
public class HudDialEntry : BaseBehaviour
{
	public UISprite weaponSprite;
	public UISprite backgroundSprite;
	public UILabel hotkeyLabel;
	public Color activeColor;
	public Color inactiveColor;
	public TweenAlpha alphaTween;

	public bool isFading = false;
	
	public void setup(GenericWeapon gw, bool active)
	{
		weaponSprite.spriteName = gw.weaponSpriteName + "_Icon";
		// Inactive entries use the _Disabled background variant.
		backgroundSprite.spriteName = "WeaponHUD_BG" + (active ? string.Empty : "_Disabled");
		weaponSprite.color = active ? activeColor : inactiveColor;
		// The hotkey is the weapon type's enum value plus one, so type 0 shows 1.
		hotkeyLabel.text = ((int)gw.weaponType + 1).ToString();
	}

	public void StopFading()
	{
		alphaTween.ResetToBeginning();
		isFading = false;
	}

	public void StartFade()
	{
		alphaTween.PlayForward();
		isFading = true;
	}
}

[Serializable]
public class WeaponSpriteSettings
{
	/// <summary>
	/// Indexed by a weapon type's numeric value in UpdateCurrentWeapon.
	/// </summary>
	public SpriteSettings[] weapons;
}

[Serializable]
public class SpriteSettings
{
	public Vector2 position;
	public int rotation;
}

public class WeaponHUD : GUIWidget 
{
	public GameObject weaponHudDialPrefab;
	public GameObject hudDialObject;
	public UILabel weaponAmmo;
	public UISprite weaponSprite;

	public int hudRadius = 150;
	public int hudAngle = 150;
	public int bigFontSize;
	public int normalFontSize;

	public WeaponSpriteSettings settings;

	private WeaponChooser weaponChooser;
	private PlayerInfo playerInfo;
	private int weaponSpacing;
	private HudDialEntry[] entries;

	protected override void SetupComponents(GameObject localPlayer)
	{
		weaponChooser = localPlayer.GetComponentInChildrenSafe<WeaponChooser>(false);
		playerInfo = localPlayer.GetComponentSafe<PlayerInfo>();
		
		UIFollowTarget follow = hudDialObject.AddComponent<UIFollowTarget>();
		follow.disableIfInvisible = false;
		follow.target = localPlayer.transform;

		int count = 0;
		// Entry i is built for the i-th weapon in the chooser's list, and UpdateWeapons later
		// indexes entries by available weapon index.
		entries = new HudDialEntry[7];

		// Create our items GameObject :)
		foreach(GameObject weapon in weaponChooser.weapons)
    	{
			GameObject dstWeapon = NGUITools.AddChild(hudDialObject, weaponHudDialPrefab);
			entries[count] = dstWeapon.GetComponentSafe<HudDialEntry>();

			GenericWeapon gw = weapon.GetComponentSafe<GenericWeapon>();
			dstWeapon.name = "#" + (count + 1) + gw.weaponName;
			count++;
		}
	}

	private void UpdateWeapons()
	{
		if(!weaponChooser)
		{
			return;
		}

		// The arc is always split into seven steps whatever the number of available weapons; with
		// the default 150, integer division gives 21 degrees.
		weaponSpacing = hudAngle / 7;
		
		if(weaponChooser.IsChanging && !playerInfo.IsDead)
		{		
			for(int i = 0; i < entries.Length; i++)
			{
				// Rewinding every fade makes the entries visible again when the dial reopens.
				entries[i].StopFading();
			}

			int[] availableWeapons = weaponChooser.AvailableWeaponsIndex;

			// if its odd, its very easy to get the angle
			int startAngle = (availableWeapons.Length % 2 == 1) ? 270 - (availableWeapons.Length/2) * weaponSpacing 
					// if its even, we must to set it manually, so circles like (5) weapons colapse in the middle
					: 270 - (int)(((availableWeapons.Length-1)/2.0f) * weaponSpacing);

			// The start angle centres the row on 270. With 3 weapons and spacing 21, the start is
			// 270 - 21 = 249, giving 249, 270 and 291. With 4, the start is 270 - (int)31.5 = 239,
			// giving 239, 260, 281 and 302.
			for(int i = 0; i < availableWeapons.Length; i++)
			{
				float x = Mathf.Cos(Mathf.Deg2Rad * startAngle) * hudRadius;
				float y = Mathf.Sin(Mathf.Deg2Rad * startAngle) * hudRadius;

				entries[availableWeapons[i]].gameObject.SetActive(true);

				// Position and rotate
				entries[availableWeapons[i]].transform.localPosition = new Vector3(x, y, 0);
				// Pointing each entry's up axis back at the dial centre turns it to face inward.
				entries[availableWeapons[i]].transform.up = new Vector3(-x, -y, 0);

				// Setup
				if(weaponChooser.CurrentWeaponIndex == availableWeapons[i])
				{
					entries[availableWeapons[i]].setup(weaponChooser.AllWeaponsScript[availableWeapons[i]], true);
				}
				else
				{
					entries[availableWeapons[i]].setup(weaponChooser.AllWeaponsScript[availableWeapons[i]], false);		
				}

				// Update the angle for the next position
				startAngle = startAngle + weaponSpacing;
			}

			for(int i = 0; i < entries.Length; i++)
			{
				// This is LINQ Contains on the int array, a linear scan for each entry.
				if(!availableWeapons.Contains(i))
				{
					entries[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			FadeOut();
		}
	}

	private void FadeOut()
	{
		for(int i = 0; i < entries.Length; i++)
		{
			// The isFading check starts each tween once rather than restarting it every frame, so
			// the fade can run to its end.
			if(entries[i].isFading == false)
			{
				entries[i].StartFade();
			}
		}
	}

	private void LateUpdate()
	{
		UpdateWeapons();
		UpdateCurrentWeapon();
	}

	private void UpdateCurrentWeapon()
	{
		if(weaponChooser == null) 
        {
            return;
        }

		// Infinite weapons show the infinity sign at the big font size; others show current/max
		// ammo at the normal size.
		if(weaponChooser.CurrentWeaponScript.isInfinity == true)
		{
			weaponAmmo.text = "∞";
			weaponAmmo.fontSize = bigFontSize;
		}
		else
		{
			weaponAmmo.text = string.Format("{0}/{1}", 
			                                weaponChooser.CurrentWeaponScript.CurrentAmmo,
			                                weaponChooser.CurrentWeaponScript.AmmoMax);
			weaponAmmo.fontSize = normalFontSize;
		}

		weaponSprite.spriteName = weaponChooser.CurrentWeaponScript.weaponSpriteName + "_Icon";

		// The weapon type's numeric value picks the icon's position and rotation from
		// settings.weapons, so that array needs an element for every type in use.
		int i = (int)weaponChooser.CurrentWeaponScript.weaponType;
		// Resizes the sprite to its new image before it is placed.
		weaponSprite.MakePixelPerfect();
		weaponSprite.transform.localPosition = settings.weapons[i].position;
		weaponSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, settings.weapons[i].rotation));
	}
}
