/*
 * One object in weapons is active at a time, tracked by currentWeapon and selectedWeapon. On the
 * owning client, Update polls ammo, the E and Q keys, the scroll wheel and the number keys, and
 * sends each choice as a SelectWeapon RPC to all clients. Every copy then activates the same
 * weapon and aims the IK hands and look target at it. Index 0 acts as a fallback: running out of
 * ammo never switches away from it, ResetWeapons never disables it, and EquipRandomWeapon never
 * picks it. New players learn the index through SelectWeaponDelayed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WeaponChooser : BaseBehaviour
{
    public GameObject[] weapons;
    public IK ikController;
    public float changeTime = 0.5f;
    public int currentWeaponType;
    public bool autoSwitchOnNewWeapon = false;
    private GenericWeapon[] weaponsScript;
    private GameObject currentWeapon;
    private int selectedWeapon;
    private float weaponTimer;
    private bool isChanging = false;
    private float changingDelay;
	private PlayerInfo info;
    

    /// <summary>
    /// Setting true starts a one-second countdown that DecrementIsChanging ends, while setting
    /// false leaves changingDelay as it is.
    /// </summary>
    public bool IsChanging
    {
        get { return isChanging; } 
        set
        { 
            isChanging = value;
            if(value)
            {
                changingDelay = 1f;
            }
        }
    }

    public GenericWeapon[] AllWeaponsScript
    {
        get { return weaponsScript; }
    }

    public GenericWeapon CurrentWeaponScript
    {
        get { return currentWeapon.GetComponentSafe<GenericWeapon>(); }
    }

    public int CurrentWeaponIndex
    {
        get { return selectedWeapon; }
    }

    /// <summary>
    /// This returns the indices whose weapon reports isAvailable, in ascending order.
    /// </summary>
    public int[] AvailableWeaponsIndex
    {
        get
        {
            List<int> availableWeapons = new List<int>();

            for (int i = 0; i < weapons.Length; i++ )
            {
                if (weapons[i].GetComponentSafe<GenericWeapon>().isAvailable)
                {
                    availableWeapons.Add(i);
                }
            }
            return availableWeapons.ToArray();
        }
    }

    public int SelectedWeapon
    {
        get
        {
            return selectedWeapon;
        }
    }

    /// <summary>
    /// The scan runs from the last index down. For example, if 4 is unavailable and 3 is a
    /// RaycastWeapon, it returns 2 if that is available, and 0 if nothing qualifies.
    /// </summary>
    int GetBestAvailableWeapon()
    {
        for (int i = weapons.Length-1; i >= 0; i--)
        {
            GenericWeapon weapon = weapons [i].GetComponentSafe<GenericWeapon> ();
            if (weapon.isAvailable && !(weapon is RaycastWeapon))
            {
                return i;
            }
        }

        return 0;
    }

	/// <summary>
	/// The owner sends its index only to the newcomer, where SelectWeaponDelayed stores it without
	/// activating anything.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer pl)
	{
		if (gameObject.GetPhotonView().isMine)
		{	
			gameObject.GetPhotonView().RPC("SelectWeaponDelayed", pl, selectedWeapon);
		}
	}
	
    /// <summary>
    /// Order matters here. Scripts are cached and every weapon is hidden before the stored index (0
    /// unless it was set earlier) is shown.
    /// </summary>
    private void Start()
    {
        SetupComponent();
        DeselectAllWeapons();
        SelectWeapon(selectedWeapon);

		info = transform.root.gameObject.GetComponentSafe<PlayerInfo>();
    }

    private void SetupComponent()
    {
        weaponsScript = new GenericWeapon[weapons.Length];
        for (int i = 0; i < weapons.Length; i++)
        {
            weaponsScript[i] = weapons[i].GetComponentSafe<GenericWeapon>();
        }
    }

    /// <summary>
    /// Only the owner moves the active weapon, so remote copies are unaffected.
    /// </summary>
    public void SavePosition(Vector3 pos)
    {
        if (gameObject.GetPhotonView().isMine)
        {
            currentWeapon.transform.position = pos;
        }
    }

    public void SaveRotation(Quaternion rot)
    {

        if (gameObject.GetPhotonView().isMine)
        {
            currentWeapon.transform.rotation = rot;
        }
    }

    [RPC]
    public void SelectWeapon(int i)
    {
		// Out-of-range indices are ignored on every client.
		if (i < 0 || i >= weapons.Length)
		{
			return;
		}

		if(photonView.isMine)
		{
			weaponTimer = 0;
		}
		float lag = 0;
		

		// This is false on the first selection and when the same weapon is selected again, so
		// those cases skip the swap sound and IsChanging.
		bool madeChange = currentWeapon != null && currentWeapon != weapons[i];

		if (currentWeapon)
        {
            CurrentWeaponScript.onWeaponSwapOut();

            currentWeapon.SetActive(false);
			// The new weapon's FireRateTimer gets changeTime (0.5 by default) after a swap, and 0
			// when nothing was active before.
			lag = changeTime;

		}
		
        weapons[i].SetActive(true);
      
        currentWeapon = weapons[i];

        CurrentWeaponScript.onWeaponSwapIn();

        selectedWeapon = i;

		CurrentWeaponScript.FireRateTimer = lag;

		if(madeChange)
		{
			IsChanging = true;
			AudioController.Play("WeaponSwap",transform);

		}


        // The IK targets follow the new weapon's joints on every client.
        ikController.rightHandObj = CurrentWeaponScript.baseJoint.transform;
        ikController.leftHandObj = CurrentWeaponScript.barrelJoint.transform;
        ikController.lookAtObj = CurrentWeaponScript.projectileSpot.transform;
    }

	[RPC]
	public void SelectWeaponDelayed(int i)
	{
		if (i < 0 || i >= weapons.Length)
		{
			return;
		}
		selectedWeapon = i;
	}
	
	public void DeselectAllWeapons()
    {

        foreach (GameObject g in weapons)
        {
            g.SetActive(false);
        }
    }

	private void Update()
	{
		// While feared, the weapon is hidden every frame and input, ammo and timers are skipped.
		if (info.isFeared)
		{
			currentWeapon.SetActive(false);
			return;
		}
		else
		{
			currentWeapon.SetActive(true);
		}

		if (gameObject.GetPhotonView().isMine)
		{
			DecrementIsChanging();
			weaponTimer += Time.deltaTime;
			CheckSelectedWeaponAmmo();
			currentWeaponType = (int)currentWeapon.GetComponent<GenericWeapon>().weaponType;
			// If several inputs fire in one frame, each sends its own RPC, so number keys act
			// last.
			NextWeapon();
			PreviousWeapon();
			GetNumberInputs();
			WeaponCheat();
		}
	}

    void DecrementIsChanging()
    {
        changingDelay-=Time.deltaTime;
        if(changingDelay < 0)
        {
            IsChanging = false;
        }
    }

    void WeaponCheat()
    {
        if(!EnableCheats.useCheats)
        {
            return;
        }

        if ((Input.GetKey(KeyCode.LeftControl))&&(Input.GetKeyDown(KeyCode.F12)))
		{
			foreach (GameObject i in weapons)
			{
				i.GetComponentSafe<GenericWeapon>().ReloadNow();
				i.GetComponent<GenericWeapon>().isAvailable = true;
			}
		}
    }

	void CheckSelectedWeaponAmmo()
	{
		// This check runs every frame, so a coroutine starts each frame until the selection
		// changes.
		if (currentWeapon.GetComponent<GenericWeapon>().CurrentAmmo <= 0 && currentWeapon != weapons[0])
		{
			StartCoroutine(SwitchLowAmmoWeapon());
		}
	}

    IEnumerator SwitchLowAmmoWeapon()
    {
        // The index is captured first, and after the wait that weapon is disabled. The switch
        // happens only if the player has not picked another weapon in the meantime.
        int tempWeapon = selectedWeapon;
        yield return new WaitForSeconds(changeTime);
		weapons[tempWeapon].GetComponentSafe<GenericWeapon>().isAvailable = false;
        if (tempWeapon == selectedWeapon)
        {
			gameObject.GetPhotonView().RPC("SelectWeapon", PhotonTargets.All, GetBestAvailableWeapon());
        }
	}

	[RPC]
	public void EquipRandomWeapon()
	{
		// The integer Random.Range excludes its upper bound, so this picks from 1 to Length-1.
		selectedWeapon = Random.Range(1, weapons.Length);
		weapons[selectedWeapon].gameObject.GetComponent<GenericWeapon>().ReloadNow();
        gameObject.GetPhotonView().RPC("SelectWeapon", PhotonTargets.All, selectedWeapon);
	}

	[RPC]
	public void EquipWeapon(string weaponName, int ammo)
	{
		// A name that is not found falls back to index 0.
		int weapon = 0;
		for (int i = 0; i < weapons.Length; i++)
		{
			if (weapons[i].name == weaponName)
			{
				weapon = i;
				break;
			}
		}
		
		GenericWeapon gw = weapons[weapon].gameObject.GetComponentSafe<GenericWeapon>();
		// A positive ammo value adds that amount, while zero or less adds gw.Ammo instead.
		if (ammo > 0)
		{

			gw.IncreaseAmmo(ammo);
		}
		else
		{
			gw.IncreaseAmmo(gw.Ammo);

		}

		if (!CheckWeaponAvailable(weapon))
        {
			weapons[weapon].GetComponent<GenericWeapon>().isAvailable = true;
			IsChanging = true;
        }

		// The switch happens when holding the fallback weapon, or when autoSwitchOnNewWeapon is
		// set and the new weapon differs.
		if (selectedWeapon == 0 || (autoSwitchOnNewWeapon && weapon != selectedWeapon) )
		{
			selectedWeapon = weapon;
			gameObject.GetPhotonView().RPC("SelectWeapon", PhotonTargets.All, selectedWeapon);
		}		
	}
	
	public void EnableWeapons()
    {
        foreach (GameObject weapon in weapons)
        {
            weapon.GetComponentSafe<GenericWeapon>().EnableWeapon();
        }
    }
	
	public void DisableWeapons()
    {
        foreach (GameObject weapon in weapons)
        {
            weapon.GetComponentSafe<GenericWeapon>().DisableWeapon();
        }
    }

	bool CheckWeaponAvailable(int weapon)
	{
		return weapons[weapon].gameObject.GetComponent<GenericWeapon>().isAvailable;
	}

	void NextWeapon()
	{	
		if (PlayerInput.GetKeyDown(KeyCode.E)  || PlayerInput.GetAxis("Mouse ScrollWheel") > 0)
		{
			selectedWeapon = GetNextWeaponAvailable();
			gameObject.GetPhotonView().RPC("SelectWeapon", PhotonTargets.All, selectedWeapon);
		}
	}
	
	void PreviousWeapon()
	{	
		if (PlayerInput.GetKeyDown(KeyCode.Q)  || PlayerInput.GetAxis("Mouse ScrollWheel") < 0)
		{
			selectedWeapon = GetPreviousWeaponAvailable();
			gameObject.GetPhotonView().RPC("SelectWeapon", PhotonTargets.All, selectedWeapon);
		}
	}
	
	private int GetNextWeaponAvailable()
	{
        // Wrapping applies only at this step, and the scan then goes upward to the end and
        // otherwise returns 0. For example, with 5 weapons at index 2 and 3 and 4 unavailable, it
        // returns 0.
        selectedWeapon = (selectedWeapon + 1) % weapons.Length;

		for (int i = selectedWeapon; i < weapons.Length; i++)
		{
            if (weapons[i].GetComponentSafe<GenericWeapon>().isAvailable)
            {
                return i;
            }
		}
				
		return 0;
	}

	private int GetPreviousWeaponAvailable()
	{
		// This also writes selectedWeapon as a side effect. From 0 it wraps to Length-1, and the
		// scan stops above 0, returning 0 if nothing is found.
		selectedWeapon = selectedWeapon - 1;

		if(selectedWeapon < 0)
        {
			selectedWeapon = weapons.Length + selectedWeapon;
        }
		
		for (int i = selectedWeapon; i > 0; i--)
		{
            if (weapons[i].GetComponentSafe<GenericWeapon>().isAvailable)
            {
                return i;
            }
        }
		
        return 0;
	}

	/// <summary>
	/// The fallback is selected on all clients, but the other weapons' availability and ammo are
	/// cleared only locally.
	/// </summary>
	void Respawn()
	{
		gameObject.GetPhotonView().RPC("SelectWeapon", PhotonTargets.All, 0);
		ResetWeapons();
	}
	
	void ResetWeapons()
	{
		for (int i = 1; i < weapons.Length; i++)
		{
			weapons[i].GetComponentSafe<GenericWeapon>().isAvailable = false;
			weapons[i].GetComponentSafe<GenericWeapon>().CurrentAmmo = 0;
		}
	}
	
	/// <summary>
	/// The number must be below weapons.Length, or the array index throws. Keys 1 to 7 map to
	/// indices 0 to 6.
	/// </summary>
	void SelectWeaponByNumber(int number)
	{
        if (weapons[number].GetComponentSafe<GenericWeapon>().isAvailable)
        {
            selectedWeapon = number;
			gameObject.GetPhotonView().RPC("SelectWeapon", PhotonTargets.All, selectedWeapon);
        }
	}

    void Death()
    {
        IsChanging = false;
    }

	void GetNumberInputs()
	{
		if (PlayerInput.GetKeyDown(KeyCode.Alpha1))
		{
			SelectWeaponByNumber(0);
		}
		if (PlayerInput.GetKeyDown(KeyCode.Alpha2))
		{
			SelectWeaponByNumber(1);
		}
		if (PlayerInput.GetKeyDown(KeyCode.Alpha3))
		{
			SelectWeaponByNumber(2);
		}
		if (PlayerInput.GetKeyDown(KeyCode.Alpha4))
		{
			SelectWeaponByNumber(3);
		}
		if (PlayerInput.GetKeyDown(KeyCode.Alpha5))
		{
			SelectWeaponByNumber(4);
		}
		if (PlayerInput.GetKeyDown(KeyCode.Alpha6))
		{
			SelectWeaponByNumber(5);
		}
		if (PlayerInput.GetKeyDown(KeyCode.Alpha7))
		{
			SelectWeaponByNumber(6);
		}

	}

    /// <summary>
    /// Fear swaps the weapon out and back in, pairing with Update hiding it meanwhile.
    /// </summary>
    void OnFearBegin()
    {
        CurrentWeaponScript.onWeaponSwapOut();
        IsChanging = false;
    }

    void OnFearEnd()
    {
        CurrentWeaponScript.onWeaponSwapIn();
    }
}
