/*
 * Dresses the store's display robot. At Start it rebuilds the user's saved customization, and it
 * lets items be previewed one category at a time while playing idle and equip animations. Each
 * Reset method either fetches the saved item from the server and passes it to EquipItem, or clears
 * the slot; the jetpack and the material fall back to defaults instead. EquipItem first clears the
 * category and starts its loading effect, then loads the item's package asynchronously, and
 * OnLoadCustomization attaches the result. The GameObject fields hold one spawned instance per
 * category and change only through EquipCustomization and RemoveCustomization.
 */
using UnityEngine;

public class StoreRobot : Singleton<StoreRobot> 
{
	/// <summary>
	/// Seconds between rolls for the rare idle animation.
	/// </summary>
	public float idleRareInterval = 3;
	/// <summary>
	/// Chance per roll, from 0 to 1, of playing the rare idle animation; 0.5 plays it on about half
	/// of the rolls.
	/// </summary>
	public float idleRareChance = 0.5f;
	
	public Transform robotShRoot;
	public Transform hatItemSlot;
	public Transform headItemSlot;
	public Transform jetpackItemSlot;
	public Transform skinnedItemSlot;
	public GameObject RobotMesh;
	
	public ParticleSystem hatLoadingFeedback;
	public ParticleSystem jetpackLoadingFeedback;
	public ParticleSystem torsoLoadingFeedback;
	public ParticleSystem hatDisapearEffect;

    GameObject hatItemCustomization;
    GameObject headItemCustomization;
    GameObject torsoItemCustomization;
	GameObject armsItemCustomization;
	GameObject legsItemCustomization;
	GameObject jetpackItemCustomization;
		
	[HideInInspector]
	public bool isTryingItem = false;

    Animator animator;
	
	bool idleRareWait = false;
	bool equipItemWait = false;
	
	// Use this for initialization
	void Start () 
	{
		animator = GetComponentSafe<Animator>();	
		ResetCustomization();
		
		// Played once immediately, then rolled for every idleRareInterval seconds.
		StartIdleRare();
		InvokeRepeating("PlayIdleRare", idleRareInterval, idleRareInterval);
	}
	
	void PlayIdleRare()
	{
		float r = Random.Range(0f, 1f);
		if(r <= idleRareChance)
			StartIdleRare();
	}

	void StartIdleRare()
	{	
		animator.SetTrigger("OnIdleRare");
	}
	
	void StartEquipItem()
	{
		// Skips the trigger while the equip clip is already playing on layer 0, so repeated equips
		// don't queue another equip transition.
		if(animator.GetCurrentAnimationClipState(0)[0].clip.name != "EquipItem_Lobby")
		{
			animator.SetTrigger("OnItemEquip");
		}
	}

	void ResetHat()
    {
        // An id of 0 or less means nothing is saved in this slot.
        if (Singleton<UserManager>.instance.user.customization.hat > 0)
        {
            ItemModel.Get.Call(Singleton<UserManager>.instance.user.customization.hat)
				.OnJsonResponse<ItemModel>(EquipItem);
        }
        else
		{
			RemoveCustomization(ref hatItemCustomization);
		}
            
    }

    void ResetHead()
    {
        if (Singleton<UserManager>.instance.user.customization.head > 0)
        {
            ItemModel.Get.Call(Singleton<UserManager>.instance.user.customization.head)
                .OnJsonResponse<ItemModel>(EquipItem);
        }
        else
            RemoveCustomization(ref headItemCustomization);
    }

    void ResetTorso()
    {
        if (Singleton<UserManager>.instance.user.customization.torso > 0)
        {
            ItemModel.Get.Call(Singleton<UserManager>.instance.user.customization.torso)
                .OnJsonResponse<ItemModel>(EquipItem);
        }
        else
            RemoveCustomization(ref torsoItemCustomization);
    }
	
	void ResetArms()
    {
        if (Singleton<UserManager>.instance.user.customization.arms > 0)
        {
            ItemModel.Get.Call(Singleton<UserManager>.instance.user.customization.arms)
                .OnJsonResponse<ItemModel>(EquipItem);
        }
        else
            RemoveCustomization(ref armsItemCustomization);
    }
	
	void ResetLegs()
    {
        if (Singleton<UserManager>.instance.user.customization.legs > 0)
        {
            ItemModel.Get.Call(Singleton<UserManager>.instance.user.customization.legs)
                .OnJsonResponse<ItemModel>(EquipItem);
        }
        else
            RemoveCustomization(ref legsItemCustomization);
    }
	
	void ResetJetpack()
    {
        if (Singleton<UserManager>.instance.user.customization.jetpack > 0)
        {
            ItemModel.Get.Call(Singleton<UserManager>.instance.user.customization.jetpack)
                .OnJsonResponse<ItemModel>(EquipItem);
        }
        else
        {
        	// With no saved jetpack, the default one from Resources is attached, so the slot is
        	// not left empty.
        	EquipCustomization(Resources.Load("Jetpack/jetpackDefault") as GameObject, jetpackItemSlot, ref jetpackItemCustomization);
        }
            
    }

	void EquipJetpackDefault()
	{
		EquipCustomization(Resources.Load("Jetpack/jetpackDefault") as GameObject, jetpackItemSlot, ref jetpackItemCustomization);
	}

    void ResetMaterial()
    {
        if (Singleton<UserManager>.instance.user.customization.material > 0)
        {
            ItemModel.Get.Call(Singleton<UserManager>.instance.user.customization.material)
                .OnJsonResponse<ItemModel>(EquipItem);
        }
        else
        {
            Material m = Resources.Load("Materials/Robot_01_Default") as Material;
            EquipMaterial(m);
        }        
    }

    /// <summary>
    /// Each Reset request finishes asynchronously, so isTryingItem is cleared now while the saved
    /// items may still be arriving.
    /// </summary>
    public void ResetCustomization()
    {
        ResetHat();
        ResetHead();
        ResetTorso();
		ResetArms();
		ResetLegs();
		ResetJetpack();

        ResetMaterial();

        isTryingItem = false;
    }

    public void EquipItem(ItemModel item)
    {
        EquipItem(item, false);
    }

    public void EquipItem(ItemModel item, bool playAnimation)
    {      	
		// Clearing the slot first removes the old item and starts the loading effect before the
		// download begins.
		ResetCustomizationByCategory(item);
		
		RemotePackageManager.Load(item.CustomizationPath).Get<GameObject>(
			(model) =>
			{		
				OnLoadCustomization(item, playAnimation, model);	
			}
		);
        	
    }
	
	void OnLoadCustomization(ItemModel item, bool playAnimation, GameObject model)
	{
			// Marks a preview as soon as a loaded item isn't among the user's saved ones.
			if (!isTryingItem && !Singleton<UserManager>.instance.user.customization.HasItemEquiped(item.id))
        {
            isTryingItem = true;
        }
			
        switch (item.ItemCategory)
        {
            case ItemCategory.Materials:
                // Materials are loaded from Resources by the item's object name; the downloaded
                // model is not used for them.
                Material itemMat = Resources.Load(item.ItemObjectName) as Material;
                EquipMaterial(itemMat);
                break;
            case ItemCategory.Hat:
				EquipCustomization(model, hatItemSlot, ref hatItemCustomization);
				// Stops the loading effect that ResetCustomizationByCategory started; only the
				// hat, torso and jetpack have one.
				hatLoadingFeedback.Stop();
                break;
            case ItemCategory.Head:
                // Head, torso, arms and legs all attach under the skinned slot.
                EquipCustomization(model, skinnedItemSlot, ref headItemCustomization);
                break;
            case ItemCategory.Torso:			
                EquipCustomization(model, skinnedItemSlot, ref torsoItemCustomization);
				torsoLoadingFeedback.Stop();
                break;
			case ItemCategory.Arms:			
                EquipCustomization(model, skinnedItemSlot, ref armsItemCustomization);
                break;
			case ItemCategory.Legs:			
                EquipCustomization(model, skinnedItemSlot, ref legsItemCustomization);
                break;
			case ItemCategory.Jetpack:			
                EquipCustomization(model, jetpackItemSlot, ref jetpackItemCustomization);
				jetpackLoadingFeedback.Stop();
                break;
        }

        if(playAnimation)
		{	
			StartEquipItem();
		}
	}
	
	public void EquipCustomization(GameObject itemModel, Transform whereToAttach, ref GameObject previousCustomization)
	{
		RemoveCustomization(ref previousCustomization);
		if(itemModel)
        {
            // The new instance receives the robot's root before it is parented to the slot and set
            // to the slot's origin. If itemModel is null, the slot is left empty.
            previousCustomization = Instantiate(itemModel) as GameObject;
            previousCustomization.SendMessage("EquipCustomization", robotShRoot, SendMessageOptions.DontRequireReceiver);
			previousCustomization.transform.parent = whereToAttach;
			previousCustomization.transform.localPosition = Vector3.zero;
			previousCustomization.transform.localRotation = Quaternion.identity;
        }
	}
	
	public void EquipMaterial(Material mat)
	{
		RobotMesh.renderer.material = mat;
	}
	
	void ResetCustomizationByCategory(ItemModel item)
	{
		switch(item.ItemCategory)
		{
			case ItemCategory.Materials:
				EquipMaterial(Resources.Load("Materials/Robot_01_Default") as Material);
				break;
			case ItemCategory.Hat:
				if(hatItemCustomization != null)
				{
					// The disappear effect plays only when a hat was actually worn. Simulate(0f)
					// rewinds each effect so that Play starts it from the beginning.
					hatDisapearEffect.Simulate(0f);
					hatDisapearEffect.Play();
				}
				RemoveCustomization(ref hatItemCustomization);
				hatLoadingFeedback.Simulate(0f);
				hatLoadingFeedback.Play();
				break;
			case ItemCategory.Head:
				RemoveCustomization(ref headItemCustomization);
				break;
			case ItemCategory.Torso:
				torsoLoadingFeedback.Simulate(0f);
				torsoLoadingFeedback.Play();
				RemoveCustomization(ref torsoItemCustomization);
				break;
			case ItemCategory.Arms:
				RemoveCustomization(ref armsItemCustomization);
				break;
			case ItemCategory.Legs:
				RemoveCustomization(ref legsItemCustomization);
				break;
			case ItemCategory.Jetpack:
				jetpackLoadingFeedback.Simulate(0f);
				jetpackLoadingFeedback.Play();
				// The default jetpack stands in while the chosen one loads.
				EquipJetpackDefault();
				break;
		}
	}

    /// <summary>
    /// Returns the item's category to the user's saved item, or to the empty or default state.
    /// </summary>
    public void RemoveCustomization(ItemModel item)
    {
        switch (item.ItemCategory)
        {
            case ItemCategory.Materials:
                ResetMaterial();
                break;
            case ItemCategory.Hat:
				Debug.Log("RESET HAT");
                ResetHat();
                break;
            case ItemCategory.Head:
                ResetHead();
                break;
            case ItemCategory.Torso:
                ResetTorso();
                break;
			case ItemCategory.Arms:
                ResetArms();
                break;
			case ItemCategory.Legs:
                ResetLegs();
                break;
			case ItemCategory.Jetpack:
                ResetJetpack();
                break;
        }
    }

	public void RemoveCustomization(ref GameObject model)
	{
		if(model)
        {
            // Sends the unequip message before Destroy. The reference is set to null because
            // Destroy only takes effect later in the frame, so the field stops pointing at the
            // dying object right away.
            model.SendMessage("UnequipCustomization", SendMessageOptions.DontRequireReceiver);
            Destroy(model);
        }
        model = null;
	}
}
