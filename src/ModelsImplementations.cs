using UnityEngine;
using JsonFx.Json;

// --------------------------- BEGIN MODELS ---------------------------
// All implementations here should match to their counterpart in the webserver
// All actions must be declared here because it's using Reflection to initialize it.
// --------------------------------------------------------------------

/// <summary>
/// Application controller
/// </summary>
public class ApplicationModel : Model
{
	/// <summary>
	/// An explicit empty array means no parameters, the same as ModelAction(). The path is
	/// "Application/CheckPiracy".
	/// </summary>
	public static ModelAction CheckPiracy = new ModelAction( new string[0] );
	public static ModelAction SubmitFeedback = new ModelAction( "user_id", "subject", "message" );
	public static ModelAction AddSuspiciousPlayer = new ModelAction( "user_id", "reason" );
}

/// <summary>
/// Change password token controller
/// </summary>
public class ChangePasswordTokenModel : Model
{
	public static ModelAction RequestChangePasswordToken = new ModelAction( "email" );
}

/// <summary>
/// Coin pack controller
/// </summary>
public class CoinPackModel : Model
{
	/// <summary>
	/// Takes no parameters, so only "CoinPack/All" is requested.
	/// </summary>
	public static ModelAction All = new ModelAction();

	/// <summary>
	/// Field names are the JSON keys, so they must match the server's names, for example key_name.
	/// </summary>
	public int quantity;
	public string key_name;
	public string url;
	public float usd_price;
	public float eur_price;
	public float brl_price;
}

/// <summary>
/// Customization controller
/// </summary>
public class CustomizationModel : Model
{
	public int color;
	public int hat;
	public int head;
	public int torso;
	public int legs;
	public int arms;
	public int jetpack;
	public int material;

	/// <summary>
	/// Excluded from JSON. The colour travels only through the int field color.
	/// </summary>
	[JsonIgnore]
	public Color RobotColor {
		get { return ColorExtensions.fromInt(this.color); }
		set {
			this.color = ColorExtensions.toInt(value);
		}
	}

	/// <summary>
	/// Checks every slot except color.
	/// </summary>
	public bool HasItemEquiped(int id)
	{
		if (material == id) return true;
		if (hat == id) return true;
		if (head == id) return true;
		if (torso == id) return true;
		if (arms == id) return true;
		if (legs == id) return true;
		if (jetpack == id) return true;
		return false;
	}

	/// <summary>
	/// material and color are left out.
	/// </summary>
	public override string  ToString ()
	{
		var s = "Hat : " + hat + "\n" +
				"Head : " + head + "\n" +
				"Torso : " + torso + "\n" +
				"Arms : " + arms + "\n" +
				"Legs : " + legs + "\n" +
				"Jetpack : " + jetpack + "\n";
		return s;
	}
}

/// <summary>
/// Email verification token controller
/// </summary>
public class EmailVerificationTokenModel : Model
{
	public static ModelAction SendEmailVerification = new ModelAction( "user_id" );
}
