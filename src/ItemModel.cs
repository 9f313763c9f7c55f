/*
 * Maps a store item and derives its category, resource paths and localization keys from the name
 * and category fields.
 */
using UnityEngine;
using JsonFx.Json;

public class ItemModel : Model {
    public static ModelAction All = new ModelAction();
    public static ModelAction Get = new ModelAction("id");
    public static ModelAction GetByName = new ModelAction("name");

    public string name = string.Empty;
	public string title = string.Empty;
    public string description = string.Empty;

    /// <summary>
    /// Stored as an int and cast to ItemCategory. A value with no matching enum member still casts,
    /// and ToString then yields the number.
    /// </summary>
    public int category = 0;
	public int price = 0;
    public int f_price = 0;
	public int likes = 0;

    [JsonIgnore]
    public ItemCategory ItemCategory { get { return (ItemCategory)category; } }

    [JsonIgnore]
	public string ItemObjectName { get { return ItemCategory.ToString() + "/" + name; } }

    [JsonIgnore]
    public string CustomizationPath { get { return "Store/" + ItemCategory.ToString() + "/" + name; } }

    [JsonIgnore]
    public string TitleKey { get { return "ITEM_" + name.ToUpper() + "_TITLE";  } }

    [JsonIgnore]
    public string DescriptionKey { get { return "ITEM_" + name.ToUpper() + "_DESCRIPTION"; } }

    public override string ToString()
    {
        // The c specifier formats price as currency in the current culture.
        return string.Format("[ItemModel] {0} : {1}, {2} {3:c}", id, name, title, price);
    }

    /// <summary>
    /// Materials is the category these items are treated as skins for.
    /// </summary>
    public static bool IsSkin(ItemModel item) { return item.ItemCategory == ItemCategory.Materials; }
    public static bool IsHatItem(ItemModel item) { return item.ItemCategory == ItemCategory.Hat; }
	
	public static bool IsHeadItem(ItemModel item) { return item.ItemCategory == ItemCategory.Head; }
	public static bool IsTorsoItem(ItemModel item) { return item.ItemCategory == ItemCategory.Torso; }
	public static bool IsArmsItem(ItemModel item) { return item.ItemCategory == ItemCategory.Arms; }
	public static bool IsLegsItem(ItemModel item) { return item.ItemCategory == ItemCategory.Legs; }

    public static bool IsJetpackItem(ItemModel item) { return item.ItemCategory == ItemCategory.Jetpack; }
}
