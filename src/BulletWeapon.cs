/*
	BulletWeapon.cs
	
	Default bullet launcher, no problem here
*/
using UnityEngine;

/// <summary>
/// Fires bulletsPerShoot networked bullets per shot, each spread randomly around the aim direction.
/// </summary>
public class BulletWeapon : GenericWeapon {

	public float shootForce;
	public bool heatable;
	public float spreadPercentage = 30.0f;

	// #hackyness for multiaccuracy weapons...
	public int bulletsPerShoot = 2;

	protected override void Awake () {
		base.Awake();
	}
	
	void ShootBullet() {
		
        // The spread is a sideways push perpendicular to the aim. With aim (1,0,0), norm is
        // (0,-1,0), and zRot 30 gives (1,-0.3,0), about 16.7 degrees below the aim.
        float zRot = Random.Range(-spreadPercentage, spreadPercentage);
        Vector3 norm = Vector3.Cross(aim.direction, Vector3.forward);
        Vector3 spreadVec = aim.direction.normalized + norm*(zRot/100.0f);
        
        Vector3 dir = spreadVec.normalized;
        
		// The view ID is allocated on the shooter and passed in the RPC, so every client's copy of
		// the bullet shares one PhotonView ID.
		int newId = PhotonNetwork.AllocateViewID();
		photonView.RPC("NetworkedBullet", PhotonTargets.All, newId, Compressor.CompressPosition(shotSpot), Compressor.CompressDirection(dir));
	}

	protected override void Shoot() {
		for (int i = 0; i < bulletsPerShoot; i++) {
			ShootBullet();
		}
	}

	[RPC]
	void NetworkedBullet(int photonID, int pos, float dirAngle) {
		
		Vector3 actualPos = Compressor.DecompressPosition(pos);
		Vector2 actualDir = Compressor.DecompressDirection(dirAngle);
		
		Quaternion newRot = Quaternion.identity;

		// For leftward directions the bullet is turned 180 degrees about Y and its Z angle is
		// mirrored. For example, direction (-0.707,0.707) gives Z 135, which becomes
		// Euler(0,180,45) and still points left and up.
		if (actualDir.x > 0) {
			newRot = Quaternion.FromToRotation(Vector3.right, actualDir);	
		} else {
			newRot = Quaternion.FromToRotation(Vector3.right, actualDir);			
			float angle = newRot.eulerAngles.z;
			newRot = Quaternion.Euler(new Vector3(0, 180, (180-angle)));
		}
		GameObject goBullet = Instantiate(bulletModel, actualPos, newRot) as GameObject;
		goBullet.GetPhotonView().viewID = photonID;
		
		SetBulletTeamLayer(goBullet);
		
		GenericBullet bullet = goBullet.GetComponentSafe<GenericBullet>();
		bullet.SetVelocity(new Vector3(actualDir.x, actualDir.y, 0), shootForce);
		
        // Keeps the new bullet from colliding with the player who fired it.
        CapsuleCollider pCol = playerBody.GetComponentSafe<CapsuleCollider>();
        SphereCollider cCol = goBullet.GetComponentSafe<SphereCollider>();
        Physics.IgnoreCollision(pCol, cCol);
        
        // Damage and weapon name are set only on the shooter's copy of the bullet; the thrower's
        // view ID below is set on every copy.
        if (photonView.isMine) {
			bullet.SetDamage(Damage);
			bullet.SetWeaponName(weaponSpriteName);
		}
		
		bullet.SetThrowingPlayer(rootGameObject.GetPhotonView().viewID);
		
		// Lets other components react to the new bullet; no error is raised if none handles
		// OnShotBullet.
		SendMessage("OnShotBullet", bullet, SendMessageOptions.DontRequireReceiver);
	}

}
