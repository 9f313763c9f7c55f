/*
 * Finds the collection window in the scene on first access and caches it. On opening, it reloads
 * the user's items and resets store customization.
 */
using UnityEngine;

public class LobbyCollectionWindow : NGUIWindow {

	private static LobbyCollectionWindow _instance = null;
	public static LobbyCollectionWindow instance
	{
		get {
			if (_instance == null) _instance = FindObjectOfType<LobbyCollectionWindow>();
			return _instance;
		}
	}
	
	public override void Open() {
		base.Open();
		Singleton<CollectionController>.instance.LoadUserItems();
		Singleton<StoreRobot>.instance.ResetCustomization();
	}
}
