/*
 * Reads the user's p_currency, or 0 without a UserManager; setting does nothing.
 */
using UnityEngine;

public class MoreBitsWidget : BaseBehaviour {

	public int userBits {
		get {
			return Singleton<UserManager>.instance == null ? 0 : Singleton<UserManager>.instance.user.p_currency;
		}
		set {}
	}
}
