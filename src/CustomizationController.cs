/*
 * Loads a user's equipped items and attaches them to the robot. LoadCustomizations resets the
 * equipped list and requests every category, and an id of 0 means use the default or leave the
 * slot empty. Non-zero ids are fetched asynchronously. Each result then becomes a material or a
 * remotely loaded model, and PlaceItem puts it in a slot, replacing the previous object there.
 * customizationsToLoad counts pending loads: it rises when a request is made and falls when a
 * model or material arrives. onFinishedLoadingCustomizations fires when the count reaches zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CustomizationController : BaseBehaviour {

	public Transform hatSlot;
	public Transform headSlot;
	public Transform jetpackSlot;
	public Transform skinnedSlot;
	
	public Transform robotShRoot;
	public GameObject RobotMesh;
	
	private GameObject hatItem;
	private GameObject headItem;
	
	private GameObject jetpackItem;
	
	private GameObject torsoItem;
	private GameObject armsItem;
	private GameObject legsItem;
	
	/// <summary>
	/// Count of pending loads, shared by every Equip path; the finish callback fires only when it
	/// returns to zero.
	/// </summary>
	public int customizationsToLoad;
	
	public Action onFinishedLoadingCustomizations;
	
	public ItemModel[] EquippedItens
	{
		// Returns a copy, so callers cannot change the internal list.
		get { return equippedItens.ToArray (); }
	}
	
	private List<ItemModel> equippedItens;
	
	public void LoadCustomizations(UserModel user)
	{		
		// Must run before any fetch response arrives, because InstantiateItem adds to this list.
		equippedItens = new List<ItemModel>();
		
		EquipItem(user.customization.hat, ItemCategory.Hat);
		EquipItem(user.customization.head, ItemCategory.Head);		
		EquipItem(user.customization.torso, ItemCategory.Torso);
		EquipItem(user.customization.arms, ItemCategory.Arms);
		EquipItem(user.customization.legs, ItemCategory.Legs);
		EquipJetpack(user.customization.jetpack);
		EquipMaterial(user.customization.material);
	}
	
	public void EquipItem(ItemModel item)
	{
		InstantiateItem(item);
		customizationsToLoad++;
	}
	
	public void EquipItem(int itemId, ItemCategory category)
	{
		// An id of 0 means nothing is equipped in this category, so the slot is cleared without a
		// fetch and the counter is left alone.
		if(itemId != 0)
		{
			ItemModel.Get.Call (itemId).OnJsonResponse<ItemModel>(InstantiateItem);
			customizationsToLoad++;
		}
		else
		{
			// With a null model, PlaceItem destroys the current item in that slot and does not
			// decrement the counter.
			PlaceItem(null, category);
		}
	}
	
	public void EquipMaterial(int itemId)
	{
		if(itemId == 0)
		{
			// An id of 0 restores the default robot material from Resources.
			Material mat = Resources.Load("Materials/Robot_01_Default") as Material;
			ChangeMaterial(mat);
		}
		else
		{			
			ItemModel.Get.Call (itemId).OnJsonResponse<ItemModel>(InstantiateItem);
			customizationsToLoad++;
		}
	}
	
	public void EquipJetpack(int itemId)
	{
		if(itemId == 0)
		{ 
			// An id of 0 equips the bundled default jetpack at once, without touching the counter.
			GameObject itemModel = Resources.Load("Jetpack/jetpackDefault") as GameObject;
			EquipCustomization(itemModel, jetpackSlot, ref jetpackItem);	
		}
		else
		{
			ItemModel.Get.Call (itemId).OnJsonResponse<ItemModel>(InstantiateItem);
			customizationsToLoad++;
		}
	}
	
	void EquipHat(GameObject item)
	{
		EquipCustomization(item, hatSlot, ref hatItem);
	}
	
	void EquipHead(GameObject item)
	{
		// Head, torso, arms and legs all parent under skinnedSlot, but each keeps its own
		// reference, so replacing one leaves the others in place.
		EquipCustomization(item, skinnedSlot, ref headItem);	
	}
	
	void EquipTorso(GameObject item)
	{  
		EquipCustomization(item, skinnedSlot, ref torsoItem);			
	}
	
	void EquipArms(GameObject item)
	{
		EquipCustomization(item, skinnedSlot, ref armsItem);			
	}
	
	void EquipLegs(GameObject item)
	{
		EquipCustomization(item, skinnedSlot, ref legsItem);	
	}
	
	void EquipJetpack(GameObject item)
	{
		EquipCustomization(item, jetpackSlot, ref jetpackItem);
	}

	public void InstantiateItem(ItemModel item)
	{				
		equippedItens.Add (item);
		
		// Materials load locally from Resources instead of from a remote package, so this path
		// finishes and decrements the counter straight away.
		if(item.category == (int)ItemCategory.Materials)
		{
			Material mat = Resources.Load(item.ItemObjectName) as Material;
			ChangeMaterial(mat);
			customizationsToLoad--;
			if(customizationsToLoad == 0 && onFinishedLoadingCustomizations != null)
				onFinishedLoadingCustomizations();
			return;
		}
		
		// Other categories load their model from a remote package, and placement and the decrement
		// happen in the callback.
		RemotePackageManager.Load (item.CustomizationPath).Get<GameObject>(delegate(GameObject model){
			PlaceItem (model, (ItemCategory)item.category);
		});		
	}
	
	void PlaceItem(GameObject model, ItemCategory category)
	{
		switch(category)
		{
		case ItemCategory.Hat:
			EquipHat(model);
			break;
		case ItemCategory.Head:
			EquipHead(model);
			break;		
		case ItemCategory.Torso:
			EquipTorso(model);
			break;
		case ItemCategory.Arms:
			EquipArms(model);
			break;
		case ItemCategory.Legs:
			EquipLegs(model);
			break;
		case ItemCategory.Jetpack:
			EquipJetpack(model);
			break;
		}
		
		// Only a delivered model counts as a finished load, because clearing a slot with null was
		// never a pending request.
		if(model != null)
		{		
			customizationsToLoad--;
			if(customizationsToLoad == 0 && onFinishedLoadingCustomizations != null)
			{
				onFinishedLoadingCustomizations();
			}
		}
	}
	
	public void EquipCustomization(GameObject itemModel, Transform whereToAttach, ref GameObject previousCustomization)
	{
		// Unity's object bool check is false for both null and destroyed objects.
		if(previousCustomization)
		{
			// Notifies the old item's scripts before it is destroyed; DontRequireReceiver avoids
			// an error when no script handles the message.
			previousCustomization.SendMessage("UnequipCustomization", SendMessageOptions.DontRequireReceiver);
			Destroy(previousCustomization);
			previousCustomization = null;
		}
		
		if(itemModel)
		{
			previousCustomization = Instantiate(itemModel) as GameObject;
			// Hands the robot's root to the new item's scripts before the item is parented and
			// zeroed onto the slot.
			previousCustomization.SendMessage("EquipCustomization", robotShRoot, SendMessageOptions.DontRequireReceiver);
			previousCustomization.transform.parent = whereToAttach;		
			previousCustomization.transform.localPosition = Vector3.zero;
			previousCustomization.transform.localRotation = Quaternion.identity;
		}
	}
	
	void ChangeMaterial (Material mat)
	{
		RobotMesh.renderer.material = mat;	
	}
}
