/*
 * Activates a tutorial bot's weapon at start and aims its IK at it: right hand on the base joint,
 * left hand on the barrel joint and gaze on the projectile spot. Shoot plays the weapon effect on
 * all clients through a Photon RPC, then prepares the shot.
 */
using UnityEngine;

public class TutorialEnemyWeapon : BaseBehaviour 
{
    public GenericWeapon choosenWeapon;
    public IK ikScript;

    /*--------------------------------------------------------------------*/

    // Starting the weapon, if can, and setting Ik.
    void Start()
    {
        this.choosenWeapon.gameObject.SetActive(true);

        // Configure IK component.
        this.ikScript.rightHandObj = this.choosenWeapon.baseJoint.transform;
        this.ikScript.leftHandObj = this.choosenWeapon.barrelJoint.transform;
        this.ikScript.lookAtObj = this.choosenWeapon.projectileSpot.transform;
    }

    public void Shoot()
    {
        // Shows bullet. 
        this.choosenWeapon.gameObject.GetPhotonView().RPC("PlayWeaponFx", PhotonTargets.All);

        this.choosenWeapon.PrepareShoot();
    }

}
