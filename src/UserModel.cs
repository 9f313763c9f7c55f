/*
 * Maps a player account with its currency, XP, tutorial state, customization and linked account.
 * Static actions log in, find, create and track invites. Per-instance actions act on one user's
 * password, customization, tutorial, XP, items, account and friends.
 */
using UnityEngine;
using JsonFx.Json;

public class UserModel : Model {
    public static ModelAction Login = new ModelAction("email", "password", "device_identifier");
    public static ModelAction Find = new ModelAction("user_id");
    public static ModelAction Create = new ModelAction("name", "device_identifier");
    public static ModelAction TrackPlayerInvite = new ModelAction("host_fb", "guest_id");

    public string name = string.Empty;
	public string email = string.Empty;
	public string password = string.Empty;
	/// <summary>
	/// XP is a float while p_currency is an int.
	/// </summary>
	public float xp = 0;
	public int p_currency = 0;
	public bool is_dev = false;
	public bool is_guest = false;
	/// <summary>
	/// Starts as "Never"; SkippedTutorial and CompletedTutorial are the actions tied to this state.
	/// </summary>
	public string tutorial_status = "Never";
	public bool has_account = false;
	public bool verified_email = false;
	/// <summary>
	/// Both nested models start non-null, so callers can read them before any data is loaded.
	/// </summary>
	public CustomizationModel customization = new CustomizationModel();
	public LinkedAccountModel linked_account = new LinkedAccountModel();

    /// <summary>
    /// JsonIgnore keeps every per-instance action out of the user's serialized JSON.
    /// </summary>
    [JsonIgnore]
	public ModelAction ChangePassword = new ModelAction("old_password", "new_password");
	[JsonIgnore]
	public ModelAction GetCustomization = new ModelAction();
	[JsonIgnore]
	public ModelAction SetCustomization = new ModelAction("customization");
    [JsonIgnore]
	public ModelAction SkippedTutorial = new ModelAction();
	[JsonIgnore]
	public ModelAction CompletedTutorial = new ModelAction();
    [JsonIgnore]
	public ModelAction GetItems = new ModelAction();
	[JsonIgnore]
	public ModelAction SetXP = new ModelAction("user_xp");
	[JsonIgnore]
	public ModelAction UpdateAccount = new ModelAction("email", "password");
	[JsonIgnore]
	public ModelAction GetFriendRequests = new ModelAction();
	[JsonIgnore]
	public ModelAction GetFriends = new ModelAction();
	[JsonIgnore]
	public ModelAction AddFriend = new ModelAction("id2");
	[JsonIgnore]
	public ModelAction SearchAndAddFriend = new ModelAction("text");
	[JsonIgnore]
	public ModelAction RemoveFriend = new ModelAction("id2");
}
