/*
 * Maps a friendship request between two user ids and carries its find, confirm and refuse actions.
 */
using UnityEngine;
using JsonFx.Json;

public class FriendshipRequestModel : Model {
    public static ModelAction Find = new ModelAction("request_id");
	public int user;
	public int friend;
	/// <summary>
	/// JsonIgnore keeps the per-instance actions out of serialized JSON.
	/// </summary>
	[JsonIgnore]
	public ModelAction ConfirmFriendship = new ModelAction();
	[JsonIgnore]
	public ModelAction RefuseFriendship = new ModelAction();
}
