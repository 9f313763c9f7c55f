/*
 * In the shoot layer's IK pass, pins the bot's weapon to the bone every frame. It copies the
 * bone's rotation only while the IK component is inactive.
 */
using UnityEngine;

public class TutorialEnemyIKAnimation : BaseBehaviour 
{
    private IK ikScript;

    public TutorialEnemyWeapon weaponScript;
    public Transform bone;

    /*--------------------------------------------------------------------*/

    void Start()
    {
        this.ikScript = this.GetComponentSafe<IK>();
    }

    void OnAnimatorIK(int layerIndex)
    {
        // The weapon is moved only for the shoot layer.
        if (layerIndex == (int)ANIMATION_LAYERS.SHOOT)
        {
            this.weaponScript.choosenWeapon.transform.position = this.bone.position;

            if (!this.ikScript.ikActive)
                this.weaponScript.choosenWeapon.transform.rotation = bone.rotation;
        }
    }
}
