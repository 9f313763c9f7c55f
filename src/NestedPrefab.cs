/*
 * On Awake, instantiates each prefab at the prefab's own stored position and rotation, then
 * parents it under attachTo, which defaults to this object's transform.
 */
using UnityEngine;

public class NestedPrefab : BaseBehaviour 
{
    public Transform attachTo;
    public GameObject[] prefabs;

	void Awake () 
	{
		if (this.attachTo == null)
		{
			this.attachTo = this.transform;
		}

		foreach (GameObject prefab in this.prefabs)
		{
			GameObject go = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
			go.transform.parent = this.attachTo;
		}
	}
}
