// Animator layer indices; the shoot layer is the one whose IK pass moves the weapon.
public enum ANIMATION_LAYERS
{
	SHOOT = 2
}
