/*
 * Keeps one pooled widget per friend name under a UITable. SetContent hides every widget, then
 * reuses or creates one for each listed friend, fills it in, shows it and repositions the table.
 * ClearTables empties the pool and destroys the table's children.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FriendTableManager : BaseBehaviour {

	public UITable table;
	public GameObject friendWidgetPrefab;

	public List<FriendInfoWidget> widgets = new List<FriendInfoWidget> ();

	private void DestroyAllChildren (GameObject go)
	{
		foreach (Transform child in go.transform) {
			Destroy (child.gameObject);
		}
	}

	public void ClearTables ()
	{
		widgets.Clear ();
		DestroyAllChildren (table.gameObject);
	}

	public void SetContent (List<FriendInfo> ids)
	{
		bool toggle = true;

		// Widgets for friends no longer in the list stay hidden, not destroyed, so they can be
		// reused later.
		foreach (var w in widgets) {
			w.gameObject.SetActive (false);
		}

		foreach (var id in ids) {
			FriendInfoWidget existingWidget = null;
			existingWidget = widgets.FirstOrDefault ( p => p.Name == id.Name );

			// Widget will always be new the first time it's shown
			if (existingWidget == null) {
				existingWidget = GameObjectExtensions.GetComponentSafe<FriendInfoWidget> (NGUITools.AddChild (table.gameObject, friendWidgetPrefab));
				widgets.Add (existingWidget);
			}

			existingWidget.transform.parent = this.table.transform;
			existingWidget.SetupWithFriendInfo (id);
			existingWidget.gameObject.SetActive (true);

			toggle = !toggle;
		}

		table.Reposition ();
	}
}
