/*
 * Handles Facebook login, permissions, user data, invites and payments through the FB calls, and
 * reports results to game code through delegates and backend models. Start defers InitFB by one
 * second, and Login waits for the initialized flag before it either reuses a session or requests
 * the email permission. A successful login fires onLoginSuccess and then GetUserInfoFromFacebook,
 * whose two callbacks count down in OnInfoReceived so that onLoginComplete fires once both have
 * run. Payments pass from BuyCoins through FBPaymentCompleted to the backend PaymentModel, then to
 * UserManager's refresh before onPaymentComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using JsonFx.Json;
using UnityEngine;

public enum FacebookPermission {
    email,
    user_friends,
    publish_actions
}

/// <summary>
/// Field names in these reply classes must match the JSON keys, since JsonReader maps by name.
/// </summary>
class FacebookAppRequestResponse
{
    public string request = string.Empty;
    public string[] to;
}

class FacebookPermissionQuery
{
    /// <summary>
    /// Each element maps a permission name to an int; CheckPermissions reads only the keys of
    /// data[0].
    /// </summary>
    public Dictionary<string,int>[] data;
}

class FacebookFriendQueryData {
    public FacebookFriendData[] data;
}

class FacebookCurrencyQueryData {
    public string user_currency = string.Empty;
}

class FacebookUserQueryData
{
    public string name = string.Empty;
    public string email = string.Empty;
    public string username = string.Empty;
    public FacebookCurrencyQueryData currency = null;
}

class FacebookFriendData {
    public string uid = string.Empty;
    public string name = string.Empty;
}

class FacebookShareRequestData
{
    public string id = string.Empty;
    public bool cancelled = false;
}

public class FacebookDataHandler {

    /// <summary>
    /// result.Text must hold JSON in the shape of T.
    /// </summary>
    public static T GetFBResultObject<T>(FBResult result)
    {
        return JsonReader.Deserialize<T>(result.Text);
    }
}

public class FacebookError
{
    public string error_code = string.Empty;
    public string error_message = string.Empty;
}

public class FacebookManager : Singleton<FacebookManager>
{

    public List<string> friends;
    public delegate void PermissionsCheckDelegate(bool hasPermissions);
    public delegate void PaymentComplete();
    public string appName = "project-tilt";

    public List<FacebookPermission> permissions = new List<FacebookPermission>();

    public PaymentComplete onPaymentComplete;
    public PaymentComplete onPaymentReceived;

    /// <summary>
    /// Built from appName, so changing appName in the inspector changes this address.
    /// </summary>
    public string AppUrl { 
        get {
            return "https://apps.facebook.com/" + appName + "/";
        }
    }

    /// <summary>
    /// Placeholders shown until UpdateFacebookInformations fills them; the same values are restored
    /// when that request reports an error.
    /// </summary>
    public string facebookName = "Nome Default";
    public string facebookEmail = "Undefined";
    public string facebookUsername = "Dummy";
    public string preferredCurrency = "USD";

    /// <summary>
    /// Empty on any target other than Facebook; callers such as InvitedFriends use the value as it
    /// is.
    /// </summary>
    public string facebookId {

        get {
            if(Platform.instance.target == Platform.Target.Facebook) {
                return FB.UserId;
            } else {
                return string.Empty;
            }
        }
    }

    public bool initialized = false;
    /// <summary>
    /// Number of info callbacks still pending; GetUserInfoFromFacebook sets it to 2 and
    /// OnInfoReceived decrements it.
    /// </summary>
    int loginInfosRequired = 0;

    public System.Action onLoginSuccess;
    public System.Action onLoginComplete;
    public System.Action onLoginFail;
    public System.Action onReceivedPlayerFacebookInformations;

    /// <summary>
    /// Set once both info callbacks have run; IsLoggedIn fetches user info only while this is
    /// false.
    /// </summary>
    bool loadedInfos = false;

    public void Start () {
        GameObject.DontDestroyOnLoad(gameObject);
        // InitCallback sets initialized, which Login polls.
        Invoke("InitFB", 1.0f);
    }

    void InitFB() {
        FB.Init(InitCallback);
    }

    void InitCallback() {
        initialized = true;
    }

    public void LoginWithFacebook() {
        if(Platform.instance.target == Platform.Target.Facebook) {
            StartCoroutine(Login());
        }
    }

    IEnumerator Login() {
       // Yields one frame at a time until initialized is set, so Login may be started before
       // initialization finishes.
       while(!initialized) {
            yield return null;
        }

        if (FB.IsLoggedIn) {
            LoginCallback(true);
        } else {
            // LoginCallback judges success from FB.IsLoggedIn, not from the bool that
            // RequestPermission hands it.
            RequestPermission(LoginCallback, FacebookPermission.email);
        }
    }

    /// <summary>
    /// Rebuilds the permissions list from me/permissions and then runs callback. When not logged
    /// in, the list is emptied and callback runs at once.
    /// </summary>
    void CheckPermissions(System.Action callback = null) {
        if(!FB.IsLoggedIn) {
            permissions.Clear();
            if(callback != null)
                callback();
            return;
        }

        FB.API("me/permissions", Facebook.HttpMethod.GET, (result) => {
            // On an error the permissions stay as they were, and a waiting RequestPermission caller
            // is answered from them.
            if (!string.IsNullOrEmpty(result.Error)) {
                if(callback != null)
                    callback();
                return;
            }
            
            var facebookPermissionQueryData = JsonReader.Deserialize<FacebookPermissionQuery>(result.Text);
            
            // A reply that parses to null leaves permissions unchanged and returns without running
            // callback.
            if(facebookPermissionQueryData == null) 
                return;
            
            permissions.Clear();
            
            foreach(KeyValuePair<string, int> pair in facebookPermissionQueryData.data[0]){
                try
                {
                    // Names not in FacebookPermission make Enum.Parse throw and are skipped, so
                    // "user_likes" is ignored while "email" becomes FacebookPermission.email. The
                    // int beside each name isn't consulted.
                    FacebookPermission perm = (FacebookPermission) Enum.Parse(typeof(FacebookPermission), pair.Key);
                    permissions.Add(perm);
                }
                catch(Exception){}
            }
            
            if(callback != null)
                callback();
        }, null);
    }

    public bool HasPermission(FacebookPermission permission) {
        return permissions.Contains(permission) ? true : false;
    }

    /// <summary>
    /// Answers from the cached list when it can. Otherwise it calls FB.Login for that one
    /// permission and, after CheckPermissions refreshes the list, reports whether the permission is
    /// now held. The enum name is the scope string passed on, so members must match Facebook
    /// permission names.
    /// </summary>
    public void RequestPermission(System.Action<bool> callback, FacebookPermission permission) {
        if (HasPermission(permission)) {
            callback(true);
        } else {
            FB.Login(permission.ToString(), (result) => {
                CheckPermissions(()=> {
                    callback(HasPermission(permission));
                });
            });          
        }
    }

    void LoginCallback(bool result) {
        if (FB.IsLoggedIn) {
            if(onLoginSuccess != null)
                onLoginSuccess();

            GetUserInfoFromFacebook();

        } else {
            if(onLoginFail != null)
                onLoginFail();
        }
    }

    public bool IsLoggedIn() {
        if(FB.IsLoggedIn) {
            if(!loadedInfos) {
                GetUserInfoFromFacebook();
            }
            return true;
        }
        return false;
    }

    public void GetUserInfoFromFacebook() {
        // Set before either call is made, so OnInfoReceived counts down from 2 whichever callback
        // runs first.
        loginInfosRequired = 2;
        FB.API("/me?fields=name,username,email,currency", Facebook.HttpMethod.GET, UpdateFacebookInformations);
        FB.API("/fql?q=" + WWW.EscapeURL("SELECT uid,name FROM user WHERE uid IN (SELECT uid2 FROM friend WHERE uid1 = me()) AND is_app_user = 1"), Facebook.HttpMethod.GET, GetUserFriends);
    }

    public void FBInviteFriends() {
        FB.AppRequest("Come play Project Tilt with me!", null, "[\"app_non_users\"]", null, 50, string.Empty, "Invite your friends!", InvitedFriends);
    }

    public void InvitedFriends(FBResult result) {
        FacebookAppRequestResponse res = JsonReader.Deserialize<FacebookAppRequestResponse>(result.Text);
        // A reply that parses to null or lists no recipients records no events.
        if (res == null || res.to == null) return;

        foreach(var id in res.to) {

            // SETA O ID DO USUARIO QUE FOI CONVIDADO
            GA.SettingsGA.SetCustomUserID(id);
            // CONVERSÃO => QUANDO O USUARIO QUE FOI CONVIDADO ENTRA
            GA.API.Design.NewEvent("Metrics:Referral:UserInvitedByFriend");
        }
        // COLOCA O ID DO USUARIO QUE CONVIDOU
        GA.SettingsGA.SetCustomUserID(facebookId);
        // Logged after the loop, so the count event carries the inviting player's id rather than
        // the last invited one.
        GA.API.Design.NewEvent("Metrics:Referral:InvitedFriends", res.to.Length);
    }

    void OnInfoReceived() {
        loginInfosRequired -= 1;

        // onLoginComplete fires only when the count reaches zero.
        if(loginInfosRequired == 0) {

            loadedInfos = true;

            if(onLoginComplete != null)
                onLoginComplete();
        }
    }

    public void UpdateFacebookInformations(FBResult result) {
        // On error the placeholders are restored and the request still counts toward
        // OnInfoReceived, so onLoginComplete isn't held back; onReceivedPlayerFacebookInformations
        // is skipped.
        if (!string.IsNullOrEmpty(result.Error))
        {
            GA.API.Error.NewErrorEvent(GA_Error.SeverityType.error, string.Format("Cross-Domain Error \"{0}\"", result.Error));

            facebookName = "Nome Default";
            facebookEmail = "Undefined";
            facebookUsername = "Dummy";

            OnInfoReceived();
            return;
        }
        
        var response = JsonReader.Deserialize<FacebookUserQueryData>(result.Text);
        facebookName = response.name;
        facebookEmail = response.email;
        facebookUsername = response.username;

        // currency is optional in the reply; without it preferredCurrency keeps its previous
        // value, "USD" at first.
        if (response.currency != null)
            preferredCurrency = response.currency.user_currency;

        OnInfoReceived();

        if(onReceivedPlayerFacebookInformations != null) 
        {
            onReceivedPlayerFacebookInformations();
        }
    }

    /// <summary>
    /// Fills friends with Facebook uids, then asks the backend to map them to game user ids and
    /// replaces the list when that reply arrives. A null or empty reply leaves friends empty.
    /// </summary>
    public void GetUserFriends(FBResult result)
    {
        var response = JsonReader.Deserialize<FacebookFriendQueryData>(result.Text);
        friends = new List<string>();

        if (response != null && response.data != null)
        {
            foreach(FacebookFriendData o in response.data)
            {
                friends.Add(o.uid);
            }
        }
        // Counted before the backend lookup, so onLoginComplete can fire while friends still holds
        // Facebook uids.
        OnInfoReceived();

        // The uids go to the backend as a single JSON array string, such as ["11","22"].
        string jsonIDs = JsonWriter.Serialize(Singleton<FacebookManager>.instance.friends);

        LinkedAccountModel.GetUserIdsFromFacebookIds.Call(new[] { jsonIDs })
        .OnJsonResponse<string[]>(
            (ids) => {
                Singleton<FacebookManager>.instance.friends = new List<string>(ids);
            }
        );
    }
    
    public void BuyCoins(CoinPackModel coins) {

        GA.API.Design.NewEvent("Metrics:Revenue:BuyCoins:" + coins.quantity);

        // FBPaymentCompleted is the callback for this payment.
        FB.Canvas.Pay(coins.url, "purchaseitem", 1, null, null, null, null, null, FBPaymentCompleted);
    }

    private void FBPaymentCompleted(FBResult result) { 

        // An empty error_message counts as success, and the raw reply text goes to
        // PaymentModel.Process with the user id. onPaymentReceived fires as soon as that backend
        // call starts; onPaymentComplete waits for the user refresh in UserPaymentCallback.
        var response = JsonReader.Deserialize<FacebookError>(result.Text);

        if(string.IsNullOrEmpty(response.error_message)) {
            PaymentModel.Process.Call(new object[] { Singleton<UserManager>.instance.user.id, result.Text}).OnJsonResponse<PaymentMessage>(BackendPaymentCallback);

            if(onPaymentReceived != null) {
                onPaymentReceived();
            }
        }
    }

    void BackendPaymentCallback(PaymentMessage message) {
        if(message.success) {
            Singleton<UserManager>.instance.UpdateUserInfo().OnJsonResponse<UserModel>(UserPaymentCallback);

            // CoinsValue.dictionary must hold an entry for each quantity the backend reports, or
            // the business event lookup below throws.
            GA.API.Design.NewEvent("Metrics:Revenue:BuyCoinsCompleted:" + message.quantity);

            // REGISTRA A VENDA
            GA.API.Business.NewEvent("BuyCoins", "BRL", CoinsValue.dictionary[message.quantity]);
        } else {
            GA.API.Error.NewErrorEvent(GA_Error.SeverityType.error, string.Format("BuyCoinsFail \"{0}\"", message.error_code.ToString()));
        }
    }

    /// <summary>
    /// Does nothing unless FB.IsLoggedIn; otherwise it sends the game user id and facebookId to
    /// LinkedAccountModel.LinkToFacebook.
    /// </summary>
    public void LinkCurrentUserWithFacebook() {
        if(FB.IsLoggedIn) {
            LinkedAccountModel.LinkToFacebook.Call(new object[] {Singleton<UserManager>.instance.user.id, facebookId});
        }
    }

    void UserPaymentCallback(UserModel user) {
        if(onPaymentComplete != null) {
            onPaymentComplete();
        }
    }
}
