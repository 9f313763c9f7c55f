// The backend's item category number; the names are the item folders under Resources.
public enum ItemCategory
{
	Materials,
	Hat,
	Head,
	Torso,
	Arms,
	Legs,
	Jetpack
}
