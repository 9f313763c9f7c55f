// Stands in for the authored scene "Lobby": its store and collection windows (item grids with filters, item tooltip), the
// buy-item, buy-bits, payment and redeem-code popups, the bits counter, and the store robot with its item slots; with the
// item and coin pack widget prefabs and the robot's materials and default jetpack (blank placeholders).
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class LobbyScene
	{
		/// <summary>Toggle groups of the store's and the collection's filters and of the store's item widgets.</summary>
		const int StoreFilters = 11, CollectionFilters = 12, StoreItems = 13;

		static void Store()
		{
			Root("ItemTextureLoader", typeof(ItemTextureLoader));
			Robot();

			var store = Window<LobbyStoreWindow>(windows, "Store");
			var shop = store.gameObject.AddComponent<StoreController>();
			shop.itemWidgetGrid = Grid(store.gameObject, ItemWidgetPrefab<ItemWidget>("StoreItem", StoreItems), StoreFilters,
				shop.FilterAll, shop.FilterHat, shop.FilterBody, shop.FilterJetpack);
			Button(store.gameObject, "Redeem", "", shop.OpenRedeemCodeWindow);
			Tab("Store", store, MainTabs);

			var collection = Window<LobbyCollectionWindow>(windows, "Collection");
			var owned = collection.gameObject.AddComponent<CollectionController>();
			owned.itemWidgetGrid = Grid(collection.gameObject, ItemWidgetPrefab<CollectionItemWidget>("CollectionItem", 0), CollectionFilters,
				owned.FilterAll, owned.FilterHat, owned.FilterBody, owned.FilterJetpack);
			Button(collection.gameObject, "Redeem", "", owned.OpenRedeemCodeWindow);
			Tab("Collection", collection, MainTabs);

			// Shown beside the hovered item widget (NGUI's "OnTooltip"), outside the window managers.
			var tooltipAnimator = WindowAnimated(Child(root, "Tooltip"));
			var tooltip = tooltipAnimator.gameObject.AddComponent<ItemTooltip>();
			tooltip.animator = tooltipAnimator;
			tooltip.itemTitleLabel = Label(tooltip.gameObject, "Title");
			tooltip.itemCategoryLabel = Label(tooltip.gameObject, "Category");
			tooltip.itemDescriptionLabel = Label(tooltip.gameObject, "Description");

			var buy = Window<LobbyBuyItemConfirmationWindow>(popups, "BuyItem");
			buy.text = Label(buy.gameObject, "Text");
			buy.priceLabel = Label(buy.gameObject, "Price");
			buy.itemTexture = Add<UITexture>(buy.gameObject, "Texture");
			Button(buy.gameObject, "Buy", "", buy.Buy);
			Button(buy.gameObject, "Cancel", "", buy.CloseAtManagerLevel);

			var bought = Window<LobbyBuyItemSuccessWindow>(popups, "BuyItemSuccess");
			bought.text = Label(bought.gameObject, "Text");
			bought.itemTexture = Add<UITexture>(bought.gameObject, "Texture");
			Button(bought.gameObject, "Equip", "", bought.Equip);
			Button(bought.gameObject, "Close", "", bought.CloseAtManagerLevel);

			var bits = Window<LobbyBuyBitsWindow>(popups, "BuyBits");
			bits.packGrid = Add<UIGrid>(bits.gameObject, "Packs");
			bits.packPrefab = CoinPackPrefab();
			Button(bits.gameObject, "Close", "", bits.CloseAtManagerLevel);
			Tab("Bits", bits, PopupTabs);
			// The user's bits, as the authored label's binding to MoreBitsWidget.userBits shows them.
			Child(root, "Home/Bits", typeof(MoreBitsWidget), typeof(UILabel), typeof(BitsLabel));

			Window<LobbyPaymentProcessingWindow>(popups, "PaymentProcessing");

			var redeem = Window<LobbyRedeemCodeWindow>(popups, "RedeemCode");
			redeem.codeContent = Widget(redeem.gameObject, "Code");
			redeem.codeInput = TextInput(redeem.gameObject, "Code/Input");
			EventDelegate.Add(redeem.codeInput.onSubmit, redeem.OnRedeemCodeSubmit);
			Button(redeem.gameObject, "Code/Redeem", "", redeem.OnRedeemCodeSubmit);
			redeem.processingContent = Widget(redeem.gameObject, "Processing");
		}

		/// <summary>An item grid in the window's "Scroll", with its filter tabs All, Hat, Body and Jetpack (buttons running the filters).</summary>
		static ItemWidgetGrid Grid(GameObject window, GameObject prefab, int group, params EventDelegate.Callback[] filters)
		{
			UIToggle Filter(string name, EventDelegate.Callback filter)
			{
				var toggle = Toggle(window, "Filters/" + name, false, group);
				EventDelegate.Add(toggle.gameObject.AddComponent<UIButton>().onClick, filter);
				return toggle;
			}
			return new ItemWidgetGrid
			{
				scrollView = Add<UIScrollView>(window, "Scroll"), itemGrid = Add<UIGrid>(window, "Scroll/Grid"), itemWidgetPrefab = prefab,
				indexes = new ItemWidgetGridIndexes { all = Filter("All", filters[0]), head = Filter("Hat", filters[1]),
					body = Filter("Body", filters[2]), jetpack = Filter("Jetpack", filters[3]) },
			};
		}

		/// <summary>An item widget: a click on it runs OnWidgetClick, its "Button" (price or "Unequip") OnButtonClick; in a
		/// toggle group, the selected widget is marked (OnStateChange).</summary>
		static GameObject ItemWidgetPrefab<T>(string name, int group) where T : ItemWidget
		{
			var go = new GameObject(name);
			var widget = go.AddComponent<T>();
			widget.itemTexture = Add<UITexture>(go, "Texture");
			widget.itemName = Label(go, "Name");
			widget.itemPrice = Button(go, "Button", "", widget.OnButtonClick).GetComponentInChildren<UILabel>();
			widget.buttonScale = go.AddComponent<UIButtonScale>();
			widget.tweens = new UITweener[0];
			EventDelegate.Add(go.AddComponent<UIButton>().onClick, widget.OnWidgetClick);
			if (group != 0)
			{
				var toggle = go.AddComponent<UIToggle>();
				toggle.group = group;
				EventDelegate.Add(toggle.onChange, widget.OnStateChange);
			}
			return EngineHost.Prefab(go);
		}

		static GameObject CoinPackPrefab()
		{
			var go = new GameObject("CoinPack");
			var pack = go.AddComponent<BuyBitsWidget>();
			pack.title = Label(go, "Title");
			pack.quantityLabel = Label(go, "Quantity");
			pack.packImage = Add<UISprite>(go, "Image");
			pack.currencyLabel = Label(go, "Price");
			Button(go, "Buy", "", pack.Buy);
			return EngineHost.Prefab(go);
		}

		/// <summary>
		/// The store robot: its mesh (whose material a skin replaces), the slots where item packages attach, the loading
		/// effects; and the assets it loads from Resources: the default and item materials and the default jetpack.
		/// </summary>
		static void Robot()
		{
			foreach (var name in new[] { "Robot_01_Default", "chrome_paint", "rust_paint" })
				Resources.Register("Materials/" + name, new Material((Shader)null) { name = name });
			Resources.Register("Jetpack/jetpackDefault", EngineHost.Prefab(new GameObject("jetpackDefault")));

			var go = Root("StoreRobot", typeof(Animator));
			var robot = go.AddComponent<StoreRobot>();
			robot.RobotMesh = Child(go, "Robot", typeof(SkinnedMeshRenderer));
			robot.robotShRoot = robot.skinnedItemSlot = robot.headItemSlot = robot.RobotMesh.transform;
			robot.hatItemSlot = Child(go, "Robot/HatSlot").transform;
			robot.jetpackItemSlot = Child(go, "Robot/JetpackSlot").transform;
			robot.hatLoadingFeedback = Add<ParticleSystem>(go, "Fx/HatLoading");
			robot.jetpackLoadingFeedback = Add<ParticleSystem>(go, "Fx/JetpackLoading");
			robot.torsoLoadingFeedback = Add<ParticleSystem>(go, "Fx/TorsoLoading");
			robot.hatDisapearEffect = Add<ParticleSystem>(go, "Fx/HatDisappear");
		}
	}

	/// <summary>Stands in for the authored property binding that shows the MoreBitsWidget's userBits on its label.</summary>
	public class BitsLabel : MonoBehaviour
	{
		void Update()
		{
			if (UserManager.instance != null && UserManager.instance.user != null)
				GetComponent<UILabel>().text = GetComponent<MoreBitsWidget>().userBits.ToString();
		}
	}
}
