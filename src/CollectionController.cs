using UnityEngine;

public class CollectionController : Singleton<CollectionController>
{
    public ItemWidgetGrid itemWidgetGrid;

    public bool HasItem(ItemModel im)
    {
        return itemWidgetGrid.HasItem(im);
    }
    

    // The store's owned-item check reads these items: they load with the lobby.
    void Start()
    {
        LoadUserItems();
    }

    // Users items.
    public void LoadUserItems()
    {
        // The grid is filled asynchronously from the JSON response.
        Singleton<UserManager>.instance.user.GetItems.Call().OnJsonResponse<ItemModel[]>(itemWidgetGrid.OnReceivedItems);
    }

    // Opens reedem code window (animation).
    public void OpenRedeemCodeWindow()
    {
        LobbyRedeemCodeWindow.instance.OpenAtManagerLevel();
    }

    // Filter items of items grid.
    public void FilterAll() {
        itemWidgetGrid.ShowAll();
    }

    public void FilterHat()    {
        itemWidgetGrid.ShowHat();
    }

    public void FilterBody()    {
        itemWidgetGrid.ShowBody();
    }

    public void FilterJetpack() {
        itemWidgetGrid.ShowJetpack();
    }
}
