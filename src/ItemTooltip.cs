/*
 * Shows the tooltip for a store item: localized title, category and description, placed at a given
 * world position plus a fixed local offset. It is reached through a lazily found scene instance
 * and is closed on Start.
 */
using UnityEngine;

public class ItemTooltip : NGUIAnimatedWindow
{
	public UILabel itemTitleLabel;
	public UILabel itemCategoryLabel;
	public UILabel itemDescriptionLabel;
	public Vector2 itemOffset;
    
	private static ItemTooltip _instance = null;
	public static ItemTooltip instance
	{
		get
		{
			// The scene is searched only while no instance is cached, so the lookup runs once
			// after it succeeds.
			if (_instance == null)
			{ _instance = GameObject.FindObjectOfType<ItemTooltip>(); }
			
			return _instance;
		}
	}	

	private void Start()
	{
		Close();
	}

	/// <summary>
	/// Gives the localization key for the category name; any category other than the three listed
	/// gives an empty key.
	/// </summary>
	private string ItemCategoryKey(ItemCategory cat)
	{
		switch (cat) 
		{
			case ItemCategory.Hat:
				return "LOBBY_STORE_FILTER_HEAD";
	        case ItemCategory.Jetpack:
	            return "LOBBY_STORE_FILTER_JETPACK";
	        case ItemCategory.Torso:
	            return "LOBBY_STORE_FILTER_TORSO";
	        default:
	            return string.Empty;
		}
    }

	public void ShowTooltip(ItemModel item, Vector2 attachTo)
	{
		itemTitleLabel.text=Localization.Get(item.TitleKey);
		// The localized category name is placed into the pattern stored under
		// LOBBY_STORE_CATEGORY.
		itemCategoryLabel.text=string.Format(
	        		Localization.Get("LOBBY_STORE_CATEGORY"),
	                Localization.Get(ItemCategoryKey(item.ItemCategory)));
		itemDescriptionLabel.text=Localization.Get(item.DescriptionKey);

		transform.position=attachTo;
		// The offset is added in local space after the world position is set, so it is measured in
		// the parent's units.
		transform.localPosition= transform.localPosition + new Vector3(itemOffset.x,itemOffset.y);
		Open();
	}
}
