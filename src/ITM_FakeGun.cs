/*
 * Active item that drops a decoy weapon pickup. The owner allocates a network view ID and picks a
 * random child, then an RPC makes every client instantiate the pickup with that ID, enable that
 * child and store the thrower's view ID.
 */
using UnityEngine;

public class ITM_FakeGun : ITM_ActiveItem 
{
	public GameObject FakeWeaponDropPickup;
	public int damage = 100;

	void Start () 
	{

	}
	
	public override void Act ()
	{
		base.Act ();
		
		if(photonView.isMine)
		{
			DropFakeWeapon();
		}
	}

	void DropFakeWeapon()
	{
		int id = PhotonNetwork.AllocateViewID ();
		// The integer Random.Range excludes the max, so the index stays within 0 to childCount−1.
		int randomWeapon = Random.Range (0, FakeWeaponDropPickup.transform.childCount);
	
        photonView.RPC("InstantiateFakeWeapon", PhotonTargets.All, id, transform.position, randomWeapon);
	}

	[RPC]
	void InstantiateFakeWeapon (int id, Vector3 position, int randomWeapon)
	{
		GameObject fakeWeapon = Instantiate(FakeWeaponDropPickup, position, Quaternion.identity) as GameObject;
		fakeWeapon.GetPhotonView().viewID = id;
		fakeWeapon.transform.GetChild(randomWeapon).gameObject.SetActive(true);
		fakeWeapon.GetComponentSafe<ITM_FakeWeaponDrop>().throwingPlayer_id = rootGameObject.GetPhotonView().viewID;
	}
}
