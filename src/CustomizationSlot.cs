/*
 * Holds one slot's item, its prefab loaded from Resources and the spawned object. Set swaps them
 * only when the item id changes, and Clear empties all three.
 */
using UnityEngine;

public class CustomizationSlot {

	public ItemModel item;
	public GameObject itemPrefab;
	public GameObject instantiatedObject;
	
	public void Set(ItemModel m)
	{
		// Setting the same id again keeps the existing instance.
		if(item == null || item.id != m.id)
		{
			item = m;
			itemPrefab = Resources.Load(m.ItemObjectName) as GameObject;			
			
			if(instantiatedObject)
			{
				GameObject.Destroy(instantiatedObject);
			}
			instantiatedObject = null;
		}
	}
	
	public void InstantiateAt(Transform t)
	{
		if(instantiatedObject == null)
		{
			
		}
	}
	
	public void Clear()
	{
		item = null;
		itemPrefab = null;
		
		if(instantiatedObject)
		{
			GameObject.Destroy(instantiatedObject);
		}
		
		instantiatedObject = null;
	}
}
