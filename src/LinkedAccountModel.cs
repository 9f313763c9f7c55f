/*
 * Stores a linked Facebook id and exposes static actions that look up, link and map Facebook ids
 * to users.
 */
using UnityEngine;

using JsonFx.Json;

public class LinkedAccountModel : Model {
	
	public static ModelAction FindByFacebookId = new ModelAction("facebook");
	public static ModelAction LinkToFacebook = new ModelAction("user_id", "facebook_id");
    public static ModelAction GetUserIdsFromFacebookIds = new ModelAction("facebook_ids");

    public string facebook = string.Empty;
}
