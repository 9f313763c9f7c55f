/*
 * On the SHOOT layer's IK pass, hands the bone's position to WeaponChooser every time, and its
 * rotation only while the IK script is inactive.
 */
using UnityEngine;

public class SaveBoneValuePreIk : BaseBehaviour 
{
	IK ikScript;
	public WeaponChooser weaponChooserScript;
	public Transform bone;

	void Start () 
	{
		ikScript = GetComponentSafe<IK>();
	}
	
	void OnAnimatorIK(int layerIndex)
	{
		if(layerIndex == (int)ANIMATION_LAYERS.SHOOT)
		{
			weaponChooserScript.SavePosition(bone.position);

			if(!ikScript.ikActive)
			{
				weaponChooserScript.SaveRotation(bone.rotation);
			}
		}
	}
}
