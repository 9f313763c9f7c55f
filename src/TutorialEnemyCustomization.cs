/*
 * Dresses a tutorial bot at start with a jetpack and an optional hat. Each is an instance of a
 * prefab parented to its slot with zero local offset and rotation. An empty jetpack package falls
 * back to a prefab loaded from Resources, and an empty hat package means no hat.
 */
using UnityEngine;

public class TutorialEnemyCustomization : BaseBehaviour 
{
	[PackageSelector]
	public string headCustomizationPackage;
	[PackageSelector]
	public string jetpackCustomizationPackage;

	public Transform hatSlot;
	public Transform jetpackSlot;

	/*--------------------------------------------------------------------*/

	// Downloads the customization item sent as parameter to the bot.
	void Start()
	{
		if(string.IsNullOrEmpty(this.jetpackCustomizationPackage))
		{
			GameObject defaultJetpack = Resources.Load("Jetpack/jetpackDefault") as GameObject;
			EquipCustomization(defaultJetpack, this.jetpackSlot);
		}
		else
		{
			// The prefab is equipped inside the callback given to Get, so it is attached whenever
			// the package hands it over rather than at this line.
			RemotePackageManager.Load(this.jetpackCustomizationPackage)
				.Get<GameObject>((GameObject prefab) => { 
					EquipCustomization(prefab, this.jetpackSlot); 
				});
		}
		
		if(!string.IsNullOrEmpty(this.headCustomizationPackage))
		{
			RemotePackageManager.Load(this.headCustomizationPackage)
				.Get<GameObject>((GameObject prefab) => { 
					EquipCustomization(prefab, this.hatSlot); 
				});
		}
	}

	// Instantiates the customization model on the transform passable via argument.
	public void EquipCustomization(GameObject itemModel, Transform whereToAttach)
	{
		// A null prefab, such as one that Resources.Load did not find, is ignored.
		if(itemModel)
		{
			GameObject go = Instantiate(itemModel) as GameObject;
			go.transform.parent = whereToAttach;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
		}
	}
}
