/*
 * Finds the store window in the scene on first access and caches it. On opening, it applies the
 * store controller's FilterAll.
 */
using UnityEngine;

public class LobbyStoreWindow : NGUIWindow {
	
	private static LobbyStoreWindow _instance = null;
	public static LobbyStoreWindow instance
	{
		get {
			if (_instance == null) _instance = FindObjectOfType<LobbyStoreWindow>();
			return _instance;
		}
	}
	
	public override void Open() {
		base.Open();
		Singleton<StoreController>.instance.FilterAll();
	}
}
