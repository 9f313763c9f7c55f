// Stand-in of the game's web service: its state in memory and the actions of the api/<Model>/<Action>/ paths.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace WebService
{
	/// <summary>
	/// Keeps the web service's data in memory: users, friend requests, notifications, feedback and
	/// other logged reports, with the items, coin packs, missions and redeem codes read once from
	/// the assembly's embedded data.json. Every "Model/Action" name maps to a lambda over the
	/// request's form fields. Call looks the name up and throws WebServiceError with status 404 for
	/// an unknown one, while the field readers throw status 400 for a missing field or a
	/// non-integer. Ids of users, notifications, friend requests and daily progress all come from
	/// the one lastId counter. Actions done for the caller take its id field and stamp its
	/// last_online.
	/// </summary>
	public class WebServiceError : Exception
	{
		public int Status;
		public WebServiceError(int status, string message) : base(message) { Status = status; }
	}

	/// <summary>Users, items, friends, notifications, missions, coin packs and redeem codes. Fields are named as the game's models read them.</summary>
	public class WebServiceState
	{
		public class Customization { public int id, color, hat, head, torso, legs, arms, jetpack, material; }
		public class LinkedAccount { public int id; public string facebook = ""; }
		public class User
		{
			public int id;
			public string name = "", email = "";
			public float xp;
			public int p_currency;
			public bool is_dev, is_guest, has_account, verified_email;
			public string tutorial_status = "Never";
			public Customization customization = new Customization();
			public LinkedAccount linked_account = new LinkedAccount();
			[JsonIgnore] public string device, password = "";
			[JsonIgnore] public List<int> items = new List<int>(), friends = new List<int>();
			[JsonIgnore] public long last_online;
			[JsonIgnore] public Progress daily;
		}
		public class Item { public int id, category, price, f_price, likes; public string name, title, description; }
		public class Mission { public int id, goal_quantity, reward; public string name, description; }
		public class Progress
		{
			public int id, user_id, progress_quantity;
			public Mission mission;
			public bool completed;
			[JsonIgnore] public int day = Today;
		}
		public class CoinPack { public int id, quantity; public string key_name, url; public float usd_price, eur_price, brl_price; }
		public class RedeemCode { public string code, item; public bool single_use, used; }
		public class FriendRequest { public int id, user, friend; }
		public class Notification { public int id, user_id; public string category; public int? parameter; }
		class Data
		{
			public int start_coins, start_color;
			public string tutorial_reward;
			public List<Item> items;
			public List<CoinPack> coin_packs;
			public List<Mission> missions;
			public List<RedeemCode> redeem_codes;
		}

		public static int Today { get { return (int)(DateTime.UtcNow - DateTime.UnixEpoch).TotalDays; } }

		public List<User> Users = new List<User>();
		public List<FriendRequest> Requests = new List<FriendRequest>();
		public List<Notification> Notifications = new List<Notification>();
		/// <summary>The ids of the users sent a verification email.</summary>
		public List<int> VerificationEmails = new List<int>();
		public List<string[]> Feedback = new List<string[]>(), SuspiciousPlayers = new List<string[]>(), Invites = new List<string[]>();
		public List<Item> Items;
		public List<CoinPack> CoinPacks;
		public List<Mission> Missions;
		public List<RedeemCode> RedeemCodes;
		readonly Data data;
		int lastId;
		readonly Dictionary<string, Func<Dictionary<string, string>, object>> actions;

		public WebServiceState()
		{
			using (var s = new StreamReader(typeof(WebServiceState).Assembly.GetManifestResourceStream("data.json")))
				data = JsonConvert.DeserializeObject<Data>(s.ReadToEnd());
			Items = data.items; CoinPacks = data.coin_packs; Missions = data.missions; RedeemCodes = data.redeem_codes;

			actions = new Dictionary<string, Func<Dictionary<string, string>, object>>
			{
				["User/Login"] = f => Users.FirstOrDefault(u => u.has_account && Same(u.email, S(f, "email")) && u.password == S(f, "password")),
				["User/Find"] = f => Users.FirstOrDefault(u => u.id == N(f, "user_id")),
				["User/Create"] = f => S(f, "name").Trim().Length == 0 || Users.Any(u => Same(u.name, S(f, "name"))) ? null : AddUser(S(f, "name"), S(f, "device_identifier")),
				["User/TrackPlayerInvite"] = f => { Invites.Add(new[] { S(f, "host_fb"), S(f, "guest_id") }); return true; },
				["User/ChangePassword"] = f =>
				{
					var u = Me(f);
					if (u.password != S(f, "old_password")) return false;
					u.password = S(f, "new_password");
					return true;
				},
				["User/GetCustomization"] = f => Me(f).customization,
				["User/SetCustomization"] = f =>
				{
					var u = Me(f);
					u.customization = JsonConvert.DeserializeObject<Customization>(S(f, "customization"));
					u.customization.id = u.id;
					return u.customization;
				},
				["User/SkippedTutorial"] = f => { Me(f).tutorial_status = "Skipped"; return true; },
				["User/CompletedTutorial"] = f =>
				{
					var u = Me(f);
					u.tutorial_status = "Completed";
					return Give(u, Items.First(i => i.name == data.tutorial_reward)).name;
				},
				["User/GetItems"] = f => Me(f).items.Select(id => Items.First(i => i.id == id)).ToArray(),
				["User/SetXP"] = f => { Me(f).xp = (float)double.Parse(S(f, "user_xp"), CultureInfo.InvariantCulture); return true; },
				["User/UpdateAccount"] = f => UpdateAccount(Me(f), S(f, "email").Trim(), S(f, "password")),
				["User/GetFriendRequests"] = f => { var u = Me(f); return Requests.Where(r => r.user == u.id).ToArray(); },
				["User/GetFriends"] = f => Me(f).friends.Select(UserById)
					.Select(u => new { u.id, u.name, level = (int)Math.Floor(u.xp / 1000) + 1, u.last_online }).ToArray(),
				["User/AddFriend"] = f => AddFriend(Me(f), Users.FirstOrDefault(u => u.id == N(f, "id2"))),
				["User/SearchAndAddFriend"] = f => AddFriend(Me(f), Users.FirstOrDefault(u => Same(u.name, S(f, "text").Trim()) || u.has_account && Same(u.email, S(f, "text").Trim()))),
				["User/RemoveFriend"] = f =>
				{
					var u = Me(f);
					var o = UserById(N(f, "id2"));
					u.friends.Remove(o.id);
					o.friends.Remove(u.id);
					return true;
				},
				["GuestAccount/FindByDeviceIdentifier"] = f => Users.LastOrDefault(u => u.device != null && u.device == S(f, "device_identifier")),
				["Item/All"] = f => Items.ToArray(),
				["Item/Get"] = f => Items.FirstOrDefault(i => i.id == N(f, "id")),
				["Item/GetByName"] = f => Items.FirstOrDefault(i => i.name == S(f, "name")),
				["Store/BuyItem"] = f =>
				{
					var u = UserById(N(f, "user_id"));
					var item = Items.FirstOrDefault(i => i.id == N(f, "item_id"));
					if (item == null) return "ItemNotFound";
					if (u.items.Contains(item.id)) return "AlreadyOwned";
					if (u.p_currency < item.price) return "NotEnoughBits";
					u.p_currency -= item.price;
					Give(u, item);
					return "OK";
				},
				["Store/RedeemItem"] = f =>
				{
					var u = UserById(N(f, "user_id"));
					var code = RedeemCodes.FirstOrDefault(c => Same(c.code, S(f, "redeem_code").Trim()));
					if (code == null) return Redeemed(null, "invalid");
					var item = Items.First(i => i.name == code.item);
					if (u.items.Contains(item.id)) return Redeemed(item, "duplicated");
					if (code.single_use && code.used) return Redeemed(item, "taken");
					code.used = true;
					Give(u, item);
					Notify(u.id, "RECEIVE_ITEM", item.id);
					return Redeemed(item, null);
				},
				["CoinPack/All"] = f => CoinPacks.ToArray(),
				// No purchase is ever made: the payment always answers unpaid.
				["Payment/Process"] = f => new { success = false, error_code = 1, quantity = 0 },
				["LinkedAccount/FindByFacebookId"] = f => Users.FirstOrDefault(u => u.linked_account.facebook != "" && u.linked_account.facebook == S(f, "facebook")),
				["LinkedAccount/LinkToFacebook"] = f =>
				{
					var u = UserById(N(f, "user_id"));
					foreach (var o in Users.Where(o => o.linked_account.facebook == S(f, "facebook_id"))) o.linked_account = new LinkedAccount();
					u.linked_account = new LinkedAccount { id = u.id, facebook = S(f, "facebook_id") };
					return true;
				},
				["LinkedAccount/GetUserIdsFromFacebookIds"] = f =>
				{
					var ids = JsonConvert.DeserializeObject<string[]>(S(f, "facebook_ids")) ?? new string[0];
					return Users.Where(u => u.linked_account.facebook != "" && ids.Contains(u.linked_account.facebook)).Select(u => u.id.ToString()).ToArray();
				},
				["FriendshipRequest/Find"] = f => Requests.FirstOrDefault(r => r.id == N(f, "request_id")),
				["FriendshipRequest/ConfirmFriendship"] = f =>
				{
					var r = CloseRequest(N(f, "id"));
					UserById(r.user).friends.Add(r.friend);
					UserById(r.friend).friends.Add(r.user);
					return true;
				},
				["FriendshipRequest/RefuseFriendship"] = f => CloseRequest(N(f, "id")) != null,
				["Notification/GetUserNotifications"] = f => Notifications.Where(n => n.user_id == N(f, "user_id")).ToArray(),
				["Notification/DeleteNotification"] = f => Notifications.RemoveAll(n => n.id == N(f, "notification_id")) > 0,
				["Mission/Get"] = f => Missions.FirstOrDefault(m => m.id == N(f, "id")),
				["Mission/GetDailyMissionProgress"] = f => Daily(UserById(N(f, "user_id"))),
				["Mission/UpdateProgress"] = f =>
				{
					var u = UserById(N(f, "user_id"));
					var p = Daily(u);
					p.progress_quantity = Math.Max(p.progress_quantity, N(f, "progress_quantity"));
					if (p.completed || p.progress_quantity < p.mission.goal_quantity) return false;
					p.completed = true;
					u.p_currency += p.mission.reward;
					Notify(u.id, "MISSION_REWARD", p.mission.id);
					return true;
				},
				["ChangePasswordToken/RequestChangePasswordToken"] = f => Users.Any(u => u.has_account && Same(u.email, S(f, "email").Trim())),
				["EmailVerificationToken/SendEmailVerification"] = f => { VerificationEmails.Add(UserById(N(f, "user_id")).id); return true; },
				// The site lock's server: the page must always be redirected.
				["Application/CheckPiracy"] = f => new { shouldRedirect = true, url = "http://www.game-site.example/" },
				["Application/SubmitFeedback"] = f => { Feedback.Add(new[] { S(f, "user_id"), S(f, "subject"), S(f, "message") }); return true; },
				["Application/AddSuspiciousPlayer"] = f => { SuspiciousPlayers.Add(new[] { S(f, "user_id"), S(f, "reason") }); return true; },
				["Test/TestAction"] = f => S(f, "data"),
			};
		}

		/// <summary>Runs an action ("Model/Action") on the request's form. A string answer is sent as text, anything else as JSON.</summary>
		public object Call(string action, Dictionary<string, string> form)
		{
			Func<Dictionary<string, string>, object> a;
			if (!actions.TryGetValue(action, out a))
				throw new WebServiceError(404, "No action " + action);
			return a(form);
		}

		/// <summary>A new guest user (a device, no email) or a full account (email and password).</summary>
		public User AddUser(string name, string device = null, string email = null, string password = null)
		{
			var u = new User { id = ++lastId, name = name, device = device, email = email ?? "", password = password ?? "",
				has_account = email != null, is_guest = email == null, p_currency = data.start_coins };
			u.customization.id = u.id;
			u.customization.color = data.start_color;
			Users.Add(u);
			return u;
		}

		public Notification Notify(int userId, string category, int? parameter)
		{
			var n = new Notification { id = ++lastId, user_id = userId, category = category, parameter = parameter };
			Notifications.Add(n);
			return n;
		}

		public User UserById(int id)
		{
			var u = Users.FirstOrDefault(x => x.id == id);
			if (u == null) throw new WebServiceError(404, "No user " + id);
			return u;
		}

		User Me(Dictionary<string, string> f)
		{
			var u = UserById(N(f, "id"));
			u.last_online = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			return u;
		}

		static string S(Dictionary<string, string> f, string key)
		{
			string v;
			if (!f.TryGetValue(key, out v)) throw new WebServiceError(400, "Missing field " + key);
			return v;
		}

		static int N(Dictionary<string, string> f, string key)
		{
			int v;
			if (!int.TryParse(S(f, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) throw new WebServiceError(400, "Not a number: " + key);
			return v;
		}

		static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

		static Item Give(User u, Item item)
		{
			if (!u.items.Contains(item.id)) u.items.Add(item.id);
			return item;
		}

		static object Redeemed(Item item, string error) { return new { foundItem = item != null, itemName = item == null ? null : item.name, error }; }

		object UpdateAccount(User u, string email, string password)
		{
			string error = !email.Contains("@") || password.Length < 6 ? "InvalidData"
				: Users.Any(o => o != u && o.has_account && Same(o.email, email)) ? "DuplicatedEmail" : null;
			if (error != null) return new { error, stack = "UpdateAccount: " + error, user = (User)null };
			u.email = email;
			u.password = password;
			u.has_account = true;
			u.is_guest = false;
			u.verified_email = false;
			if (!Notifications.Any(n => n.user_id == u.id && n.category == "VERIFY_EMAIL")) Notify(u.id, "VERIFY_EMAIL", null);
			return new { error, stack = (string)null, user = u };
		}

		object AddFriend(User u, User other)
		{
			string error = other == null || other == u ? "NotFound"
				: u.friends.Contains(other.id) ? "AlreadyFriends"
				: Requests.Any(r => r.user == u.id && r.friend == other.id || r.user == other.id && r.friend == u.id) ? "ExistingRequest" : null;
			if (error != null) return new { status = "Error", error };
			var request = new FriendRequest { id = ++lastId, user = other.id, friend = u.id };
			Requests.Add(request);
			Notify(other.id, "FRIEND_REQUEST", request.id);
			return new { status = "OK", error };
		}

		FriendRequest CloseRequest(int id)
		{
			var r = Requests.FirstOrDefault(x => x.id == id);
			if (r == null) throw new WebServiceError(404, "No friendship request " + id);
			Requests.Remove(r);
			Notifications.RemoveAll(n => n.category == "FRIEND_REQUEST" && n.parameter == id);
			return r;
		}

		/// <summary>Today's mission of a user: one mission a day for everybody, the progress per user.</summary>
		Progress Daily(User u)
		{
			if (u.daily == null || u.daily.day != Today)
				u.daily = new Progress { id = ++lastId, user_id = u.id, mission = Missions[Today % Missions.Count] };
			return u.daily;
		}
	}
}
