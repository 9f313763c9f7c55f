/*
 * Owns the signed-in user model and friend list and drives sign-in. Every assignment to user
 * raises onUserUpdate, which also sets the analytics user ID for non-guest accounts. Returning
 * users are looked up by device ID or Facebook ID, depending on the platform, and the result goes
 * to the user flow controller. Login and account upgrades end in OnLoginResponse. Friend lists and
 * equipment changes go through the user model's server calls, so those methods need a non-null
 * user.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Reply to an account update; only a reply carrying a user counts as success.
/// </summary>
[Serializable] public class UpdateAccountResponse
{
	public string error;
	public string stack;
	public UserModel user;
}

public class UserManager : Singleton<UserManager> {
	
	[HideInInspector] public bool isNewUser;
	public UserModel _user;
	public UserModel user {
		get{
			return _user;
		}
		set{
			_user = value;
			// Raised on every assignment, including null.
			if (onUserUpdate != null) onUserUpdate();
		}
	}
	public Action onUserUpdate, onFriendListUpdate;
	public FriendInformation[] friends;

	void Start() {
		onUserUpdate += SetGACustomUserID;
	}

	#region User login
	public void CheckReturningUser()
	{
		// Platforms not listed here get no lookup and no answer.
		switch(Singleton<Platform>.instance.target)
		{
			case Platform.Target.Standalone:
			case Platform.Target.Kongregate:
			{
				CheckReturningUserFromStandalone();
			}
			break;

			case Platform.Target.Facebook:
			{
				CheckReturningUserFromFacebook();
			}
			break;
		}
	}
	
	public void CheckReturningUserFromStandalone()
	{
		// A failed lookup counts as no returning user, so null goes to GetUser.
		GuestAccountModel.FindByDeviceIdentifier.Call(SystemInfo.deviceUniqueIdentifier)
			.OnJsonResponse<UserModel>(GetUser)
			.OnError(()=>GetUser(null));
	}

	public void CheckReturningUserFromFacebook()
	{
		if(Singleton<FacebookManager>.instance.IsLoggedIn())
		{
			CheckDatabaseForFacebookUser();
		}
		else
		{
			GetUser(null);
		}
	}
	
	public bool ShouldGoToAccountCreationScreen()
	{
		return user == null || !user.has_account || user.is_guest;
	}

	public void CheckDatabaseForFacebookUser()
	{
		// Two handlers share the reply: GetUser stores the result, and a found user also triggers
		// a location report.
		LinkedAccountModel.FindByFacebookId.Call(Singleton<FacebookManager>.instance.facebookId)
			.OnJsonResponse<UserModel>(GetUser)
			.OnJsonResponse<UserModel>(u =>
			{
				if(u != null)
				{
					Singleton<UserLocator>.instance.SendUserLocation(true);					
				}
			});
	}
	#endregion

	#region User information
	public ModelResponse UpdateUserInfo() {
		return UserModel.Find.Call(user.id)
			.OnJsonResponse<UserModel>(UpdateUser);
	}
	
	public void UpdateUser(UserModel user) {
		this.user = user;
		// After each server refresh of the user, the player information is set again through
		// PhotonController.
		PhotonController.instance.SetPlayerInformations();
	}
	
	void GetUser(UserModel user) 
	{
		// Null, meaning no returning user, is stored and forwarded too, so the flow controller
		// always gets an answer.
		this.user = user;

		// attempt to update flow controller as soon as we get an answer from server
		if(Singleton<UserFlowController>.instance != null) 
		{
			Singleton<UserFlowController>.instance.ReceiveUserInformation(user);
		}
	}
	#endregion
	
	void SetGACustomUserID() {
		// Skips null users and guests.
		if (user != null && !user.is_guest) {
			GA.SettingsGA.SetCustomUserID(user.id.ToString());
		}
	}
	
	#region Login
	public ModelResponse Login(string email, string password) {
		return UserModel.Login.Call(email, password, SystemInfo.deviceUniqueIdentifier)
			.OnJsonResponse<UserModel>(OnLoginResponse);
	}

	public ModelResponse CreateGuestAccount(string nickname) {
		return UserModel.Create.Call(nickname, SystemInfo.deviceUniqueIdentifier)
			.OnJsonResponse<UserModel>(OnCreateGuestAccountResponse);
	}
	#endregion

	#region Account
	public ModelResponse UpdateAccount(string email, string password) {
		return user.UpdateAccount.Call(email, password)
			.OnJsonResponse<UpdateAccountResponse>(OnUpdateAccountResponse);

	}
	
	void OnUpdateAccountResponse(UpdateAccountResponse response) {
		// A successful upgrade runs the full login path with the returned user.
		if (response.user != null) {
			GA.API.Design.NewEvent("Metrics:Activation:Guest:Upgrade");
			OnLoginResponse(response.user);
		}
	}
	
	void OnCreateGuestAccountResponse(UserModel user)
	{
		if (user != null) {
			GA.API.Design.NewEvent("Metrics:Activation:Guest:Create");
			this.user = user;
			// On Facebook, the new guest account is linked right away.
			if (Singleton<Platform>.instance.target == Platform.Target.Facebook) {
				Singleton<FacebookManager>.instance.LinkCurrentUserWithFacebook();
			}
		}
	}

	void GetUserResponse(UserModel user)
	{
		// Unlike GetUser, a null reply leaves the current user untouched.
		if (user != null) {
			this.user = user;
		}
	}

	public void OnLoginResponse(UserModel user) {
		if (user == null)
		{
			// A null reply stops here: no analytics, no user change, no scene load.
			return;
		}
		
		Singleton<GA_GameSwitcher>.instance.SwitchToOriginalGame();
		Singleton<UserLocator>.instance.SendUserLocation(true);
			
		// Registers the analytics user with only the account flag; every other profile field is
		// null.
		GA.API.User.NewUser(GA_User.Gender.Unknown, null, null, null, null, null, null, null, null, null, 
			null, null, null, null, null, "Has Account");
		
		// GetFriends below reads user, so this assignment has to happen first.
		this.user = user;
		if (Singleton<Platform>.instance.target == Platform.Target.Facebook) {
			Singleton<FacebookManager>.instance.LinkCurrentUserWithFacebook();
		}
		PhotonController.instance.SetPlayerInformations();

		// Players who skip the tutorial leave it and go to Lobby; the rest start it from the
		// initial screen.
		if (!TutorialFlow.instance.ShouldPlayTutorial()) 
		{
			TutorialManager.instance.ExitTutorial();
			LevelLoader.instance.LoadLevel ("Lobby");
		}
		else 
		{
			Singleton<TutorialInitialScreenController>.instance.BeginTutorial();
		}
		GetFriends();
	}
	#endregion

	#region Friends
	public void GetFriends() {
		// The reply replaces friends and raises onFriendListUpdate, which LobbyFriendsWindow
		// listens for.
		user.GetFriends.Call()
			.OnJsonResponse<FriendInformation[]>(OnGetFriendsResponse);
	}

	void OnGetFriendsResponse(FriendInformation[] friendInfo) {
		// The whole array is replaced, not merged.
		friends = friendInfo;
		if (onFriendListUpdate != null) onFriendListUpdate();
	}
	#endregion

	#region Customization
	public void EquipItem(ItemModel im) {
		// Each category maps to one customization slot holding the item id; other categories
		// change nothing but the customization is still sent.
		switch (im.ItemCategory) {
			case ItemCategory.Materials: 
				user.customization.material = im.id;
			break;
			case ItemCategory.Hat: 
				user.customization.hat = im.id;
			break;
			case ItemCategory.Head: 
				user.customization.head = im.id;
			break;
			case ItemCategory.Torso: 
				user.customization.torso = im.id;
			break;
			case ItemCategory.Arms: 
				user.customization.arms = im.id;
			break;
			case ItemCategory.Legs: 
				user.customization.legs = im.id;
			break;
			case ItemCategory.Jetpack: 
				user.customization.jetpack = im.id;
			break;
		}

		// The whole customization is sent, so the server receives every slot, not just the changed
		// one.
		user.SetCustomization.Call(user.customization);
	}

	public void UnequipItem(ItemModel im) {
		switch (im.ItemCategory) {
			case ItemCategory.Materials: 
				// Zero marks an empty slot and is written whichever item held it, because the item
				// id is not checked.
				user.customization.material = 0;
			break;
			case ItemCategory.Hat: 
				user.customization.hat = 0;
			break;
			case ItemCategory.Head: 
				user.customization.head = 0;
			break;
			case ItemCategory.Torso: 
				user.customization.torso = 0;
			break;
			case ItemCategory.Arms: 
				user.customization.arms = 0;
			break;
			case ItemCategory.Legs: 
				user.customization.legs = 0;
			break;
			case ItemCategory.Jetpack: 
				user.customization.jetpack = 0;
			break;
		}

		user.SetCustomization.Call(user.customization);
	}
	#endregion
}
