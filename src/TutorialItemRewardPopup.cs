/*
 * Fetches an item by name and, when the response arrives, stores the item, requests its image for
 * the texture and fills the label. OnLocalize rebuilds that text only once an item has been
 * stored.
 */
using UnityEngine;

public class TutorialItemRewardPopup : NGUIAnimatedWindow {

	public UITexture itemTexture; 
	public UILabel text;

	private ItemModel item;
	public void SetItem(string itemName) {
		ItemModel.GetByName.
			Call(itemName).
			OnJsonResponse<ItemModel>( UpdateItem );
	}
	private void UpdateItem( ItemModel m ) {
		item = m;
		
		Singleton<ItemTextureLoader>.
		instance.
		RequestItemImage( m.name, SetTexture );
		
		// The localized template gets the localized item title as its single argument.
		text.text = string.Format(Localization.Get("TUTORIAL_REWARD_DESCRIPTION"),Localization.Get(m.TitleKey));
	}
	private void OnLocalize () {
		if (item != null){
			text.text = string.Format(Localization.Get("TUTORIAL_REWARD_DESCRIPTION"),Localization.Get(item.TitleKey));
		}
	}

	private void SetTexture( Texture2D t ) {
		Debug.Log("ASDASDSD!");
		itemTexture.mainTexture = t;
	}
}
