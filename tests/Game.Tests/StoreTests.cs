/*
 * Drives the lobby's store, collection, buy-bits and redeem-code windows. Ace registers a user
 * under this device's identifier with given bits and owned items, and Enter boots to the lobby and
 * opens a tab. The helpers find item widgets by exact type and item name, list the visible ones,
 * and read what the store robot wears, so each test can click through a window and then check both
 * the shown state and the user record.
 */
using System.Linq;
using UnityEngine;
using WebService;
using Xunit;

// The lobby's store, collection, buy-bits and redeem-code windows, on the web service stand-in.
public class StoreTests : GameTest
{
	/// <summary>
	/// The exact type check keeps Widget&lt;ItemWidget&gt; from returning a CollectionItemWidget,
	/// which derives from ItemWidget.
	/// </summary>
	static T Widget<T>(string item) where T : ItemWidget => Object.FindObjectsOfType<T>().FirstOrDefault(w => w.GetType() == typeof(T) && w.item.name == item);
	/// <summary>
	/// Only active widgets count, sorted by name so comparisons ignore display order.
	/// </summary>
	static string[] Shown<T>() where T : ItemWidget => Object.FindObjectsOfType<T>().Where(w => w.GetType() == typeof(T) && w.gameObject.activeSelf).Select(w => w.item.name).OrderBy(n => n).ToArray();
	static StoreRobot Robot => Object.FindObjectOfType<StoreRobot>();
	/// <summary>What the store robot wears in a slot (the item packages' names), and its skin (material).</summary>
	static string Worn(Transform slot) => string.Join(",", slot.Cast<Transform>().Where(t => t.gameObject).Select(t => t.name.Replace("(Clone)", "")));
	/// <summary>
	/// Null when the mesh has no material.
	/// </summary>
	static string Skin => Robot.RobotMesh.renderer.sharedMaterial?.name;

	/// <summary>
	/// OnClick is sent to the price label's parent, the item's buy button.
	/// </summary>
	static void Buy(string item) => Widget<ItemWidget>(item).itemPrice.transform.parent.SendMessage("OnClick");

	WebServiceState.User Ace(int bits, params string[] items)
	{
		var u = Web.State.AddUser("Ace", SystemInfo.deviceUniqueIdentifier, "ace@example.test", "secret1");
		u.tutorial_status = "Completed";
		u.p_currency = bits;
		// Each name is turned into its item id; First throws if a name is unknown.
		u.items.AddRange(items.Select(n => Web.State.Items.First(i => i.name == n).id));
		return u;
	}

	/// <summary>From the start to the lobby (a known device), with the store (or another menu tab) open.</summary>
	void Enter(string tab = "Store")
	{
		Application.LoadLevel("Bootstrap");
		// Waiting until the bits label matches the user's currency ensures the user data has
		// loaded before the tab is clicked.
		Assert.True(RunUntil(() => Application.loadedLevelName == "Lobby" && Text("Lobby/Home/Bits") == UserManager.instance.user.p_currency.ToString()));
		Click("Lobby/Menu/" + tab);
	}

	[Fact]
	public void StoreListsFiltersTriesOnAndBuysAnItem()
	{
		var ace = Ace(200);
		Enter();
		// All fourteen items must show before filtering; each filter narrows them to its category
		// and All restores the fourteen.
		Assert.True(RunUntil(() => Opened<LobbyStoreWindow>() && Shown<ItemWidget>().Length == 14));
		var cone = Widget<ItemWidget>("cone_hat");
		Assert.Equal("Cone Hat", cone.itemName.text);
		Assert.Equal("80", cone.itemPrice.text);

		Click("Lobby/Windows/Store/Filters/Hat");
		Assert.Equal(new[] { "antenna_hat", "cone_hat" }, Shown<ItemWidget>());
		Click("Lobby/Windows/Store/Filters/Jetpack");
		Assert.Equal(new[] { "fin_jetpack", "twin_jetpack" }, Shown<ItemWidget>());
		Click("Lobby/Windows/Store/Filters/All");
		Assert.Equal(14, Shown<ItemWidget>().Length);

		// Hovering shows the item's tooltip; clicking it tries it on the robot.
		cone.SendMessage("OnTooltip", true);
		// Hovering opens the tooltip with the item's category and description; clicking tries the
		// hat on without buying it.
		Assert.True(RunUntil(() => Opened<ItemTooltip>()));
		Assert.Equal("Category: Head", Text("Lobby/Tooltip/Category"));
		Assert.Equal("A bright traffic cone.", Text("Lobby/Tooltip/Description"));
		cone.SendMessage("OnClick");
		Assert.True(RunUntil(() => Worn(Robot.hatItemSlot) == "Store/Hat/cone_hat" && Robot.isTryingItem));

		Buy("cone_hat");
		Assert.True(RunUntil(() => Opened<LobbyBuyItemConfirmationWindow>()));
		Assert.Equal("Buy Cone Hat?", Text("Lobby/Popups/BuyItem/Text"));
		// A second click while the first buy is on its way sends nothing more.
		Click("Lobby/Popups/BuyItem/Buy");
		Click("Lobby/Popups/BuyItem/Buy");
		Assert.True(RunUntil(() => Opened<LobbyBuyItemSuccessWindow>() && Text("Lobby/Home/Bits") == "120"));
		Assert.Equal("You bought Cone Hat!", Text("Lobby/Popups/BuyItemSuccess/Text"));
		Assert.Equal(120, ace.p_currency);
		Assert.Contains(3, ace.items);

		// Equip must set the user's hat to 3 and close the success window, with no alert raised.
		Click("Lobby/Popups/BuyItemSuccess/Equip");
		Assert.True(RunUntil(() => ace.customization.hat == 3 && !Opened<LobbyBuyItemSuccessWindow>()));
		Assert.Equal("Store/Hat/cone_hat", Worn(Robot.hatItemSlot));
		Assert.Null(Alert());
	}

	[Fact]
	public void BuyingIsRefusedForAnOwnedOrTooDearItemAndWhenTheServiceRefusesIt()
	{
		// 100 bits with cone_hat owned: buying it again is refused as owned, and fin_jetpack is
		// refused as too dear without opening the confirmation.
		var ace = Ace(100, "cone_hat");
		Enter();
		// The owned check reads the user's items (the collection's), which load with the lobby after the store's.
		Assert.True(RunUntil(() => Shown<ItemWidget>().Length == 14 && Shown<CollectionItemWidget>().Contains("cone_hat")));
		Buy("cone_hat");
		Assert.True(RunUntil(() => Alert() == "You already have this item."));
		Buy("fin_jetpack");
		Assert.True(RunUntil(() => Alert() == "Not enough bits."));
		Assert.False(Opened<LobbyBuyItemConfirmationWindow>());

		// The bits are spent elsewhere while the confirmation is open: the service refuses the buy.
		Buy("rust_paint");
		// rust_paint fits the 100 bits, so the confirmation opens; the user's bits then drop to
		// 50, the service refuses, the lobby shows 50 and the items stay as they were.
		Assert.True(RunUntil(() => Opened<LobbyBuyItemConfirmationWindow>()));
		ace.p_currency = 50;
		Click("Lobby/Popups/BuyItem/Buy");
		Assert.True(RunUntil(() => Alert() == "Something went wrong." && Text("Lobby/Home/Bits") == "50"));
		Assert.Equal(new[] { 3 }, ace.items);
	}

	[Fact]
	public void CollectionEquipsAndUnequipsItemsOnTheRobotAndTheService()
	{
		var ace = Ace(200, "cone_hat", "antenna_hat", "chrome_paint");
		// Hat 4 must show as antenna_hat, with the default skin and jetpack still worn.
		ace.customization.hat = 4;
		Enter("Collection");
		Assert.True(RunUntil(() => Opened<LobbyCollectionWindow>() && Shown<CollectionItemWidget>().Length == 3));
		Assert.True(RunUntil(() => Worn(Robot.hatItemSlot) == "Store/Hat/antenna_hat" && Skin == "Robot_01_Default"));
		Assert.Equal("jetpackDefault", Worn(Robot.jetpackItemSlot));
		Assert.Equal("Unequip", Widget<CollectionItemWidget>("cone_hat").itemPrice.text);

		// Clicking an owned item's widget equips it: cone_hat sets hat 3 and chrome_paint sets
		// material 1, on both the robot and the user.
		Widget<CollectionItemWidget>("cone_hat").SendMessage("OnClick");
		Assert.True(RunUntil(() => ace.customization.hat == 3 && Worn(Robot.hatItemSlot) == "Store/Hat/cone_hat"));
		Widget<CollectionItemWidget>("chrome_paint").SendMessage("OnClick");
		Assert.True(RunUntil(() => ace.customization.material == 1 && Skin == "chrome_paint"));

		// A match's robot loads this customization (skin and hat) to the end.
		var match = Player.SceneKit.Root("MatchRobot", typeof(MeshRenderer)).AddComponent<CustomizationController>();
		// Every slot is the robot's own transform and the mesh is the object itself, so the
		// material check reads its own renderer.
		match.RobotMesh = match.gameObject;
		match.hatSlot = match.skinnedSlot = match.jetpackSlot = match.transform;
		bool loaded = false;
		match.onFinishedLoadingCustomizations += () => loaded = true;
		match.LoadCustomizations(UserManager.instance.user);
		// Loading is done only when the event fired and no customization is left to load.
		Assert.True(RunUntil(() => loaded && match.customizationsToLoad == 0));
		Assert.Equal("chrome_paint", match.renderer.sharedMaterial.name);

		// The button under the price label unequips: material back to 0 with the default skin,
		// then hat back to 0 with nothing worn.
		Widget<CollectionItemWidget>("chrome_paint").itemPrice.transform.parent.SendMessage("OnClick");
		Assert.True(RunUntil(() => ace.customization.material == 0 && Skin == "Robot_01_Default"));
		Widget<CollectionItemWidget>("cone_hat").itemPrice.transform.parent.SendMessage("OnClick");
		Assert.True(RunUntil(() => ace.customization.hat == 0 && Worn(Robot.hatItemSlot) == ""));
	}

	[Fact]
	public void BuyBitsListsThePacksAndThePaymentIsAnsweredUnpaid()
	{
		var ace = Ace(200);
		// Clearing the events leaves only this test's events to check.
		GA.Events.Clear();
		Enter("Bits");
		var packs = GameObject.Find("Lobby/Popups/BuyBits/Packs").transform;
		// Four packs must be listed; the first is the small pack of 100 bits at US$ 0.99, and the
		// last holds 1200 bits.
		Assert.True(RunUntil(() => Opened<LobbyBuyBitsWindow>() && packs.childCount == 4));
		string Pack(int i, string label) => packs.GetChild(i).Find(label).GetComponent<UILabel>().text;
		Assert.Equal(new[] { "Small pack of bits", "100 Bits", "US$ 0.99" }, new[] { Pack(0, "Title"), Pack(0, "Quantity"), Pack(0, "Price") });
		Assert.Equal("1200 Bits", Pack(3, "Quantity"));

		// The payment service answers unpaid: nothing is processed.
		packs.GetChild(0).Find("Buy").SendMessage("OnClick");
		// Twenty frames with no processing window show that an unpaid answer starts nothing.
		EngineHost.RunFrames(20);
		Assert.False(Opened<LobbyPaymentProcessingWindow>());
		// Paid on the payment service (a test's answer), the web service's Payment/Process still answers unpaid.
		FB.NextResult = new FBResult("{\"payment_id\":\"1\"}");
		// The processing window opens and the fail event names payment 1, but the bits stay at 200
		// and no Business event is sent.
		packs.GetChild(0).Find("Buy").SendMessage("OnClick");
		Assert.True(RunUntil(() => Opened<LobbyPaymentProcessingWindow>() && GA.Events.Any(e => e.Name == "BuyCoinsFail \"1\"")));
		Assert.Equal(200, ace.p_currency);
		Assert.DoesNotContain(GA.Events, e => e.Category == "Business");
	}

	[Fact]
	public void RedeemCodeGivesItsItemOrTheAlertOfABadCode()
	{
		var ace = Ace(200);
		Enter();
		// A bad code gives the invalid alert; a good one adds item 3 and shows cone_hat alone in
		// the collection.
		Redeem("NOT-A-CODE");
		Assert.True(RunUntil(() => Alert() == "Invalid code."));
		Redeem("CONE-0001");
		Assert.True(RunUntil(() => Alert() == "Code redeemed!"));
		Assert.Equal(new[] { 3 }, ace.items);
		Click("Lobby/Menu/Collection");
		Assert.True(RunUntil(() => Shown<CollectionItemWidget>().SequenceEqual(new[] { "cone_hat" })));
	}

	/// <summary>
	/// Opens the redeem window from the store, types the code and clicks Redeem; callers then wait
	/// for the alert.
	/// </summary>
	void Redeem(string code)
	{
		Click("Lobby/Windows/Store/Redeem");
		Assert.True(RunUntil(() => Opened<LobbyRedeemCodeWindow>()));
		Type("Lobby/Popups/RedeemCode/Code/Input", code);
		Click("Lobby/Popups/RedeemCode/Code/Redeem");
	}
}
