/*
 * Keeps the room's chat log and mirrors it into a Photon room property so players who join later
 * can replay it. Player messages go out as an RPC to all clients, and each client runs the private
 * SendChatMessage overload. That overload notifies onNewMessageReceived, appends to the local list
 * and, on the master client, writes the filtered history back under the ChatText key. Join, leave
 * and server notices are made locally on each client and are not sent over the network.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ChatMessage {
	public string sender = string.Empty;
	public string message = string.Empty;

	public ChatMessage(string sender, string message) {
		this.sender = sender;
		this.message = message;
	}
		
	public string ToString() {
		return sender+"$"+message;
	}

	public static ChatMessage FromString(string s) {
		// Splits on the first '$' only, so a body containing '$' survives; "Ann$a$b" gives sender
		// "Ann" and message "a$b". The input must hold at least one '$', as ToString writes.
		var textParts = s.Split(new char[]{'$'}, 2);
		return new ChatMessage(textParts[0], textParts[1]);
	}
}

public class ChatController : BaseBehaviour {

	public static ChatController instance = null;

	public delegate void OnChatEvent(ChatMessage message);
	public OnChatEvent onNewMessageReceived;

	List<ChatMessage> chatMessages = new List<ChatMessage>();

	void Awake() {
		instance = this;
	}

	void Start() {
		// Saved history is replayed through the same path as live messages, so listeners see it
		// and the master client saves it again.
		var messages = PhotonNetwork.room.customProperties["ChatText"] as string[];
		if(messages != null) {
			foreach(var message in messages) {
				SendChatMessage (ChatMessage.FromString(message));
			}
		}
	}

	void OnPhotonPlayerConnected(PhotonPlayer player) {
		SendChatMessage(new ChatMessage("ROOM ENTER", player.customProperties["nickname"]+" has joined the room!"));
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player) {
		SendChatMessage(new ChatMessage("ROOM LEFT", player.customProperties["nickname"]+" has disconnected!"));
	}

	public void BroadcastChatMessage(string text, string playerName = "") {
		photonView.RPC("SendChatMessage", PhotonTargets.All, text, playerName);
	}

	public void SendServerMessage(string text) {
		SendChatMessage(new ChatMessage("SERVER", text));
	}

	private void SendChatMessage(ChatMessage msg)
    {
		if (onNewMessageReceived != null)
        {
			onNewMessageReceived (msg);	
		}
			
		chatMessages.Add (msg);

		// Only the master client writes the room property, so clients don't overwrite each other;
		// each message rewrites the whole saved list.
		if (PhotonNetwork.isMasterClient) {
			ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable ();
			props ["ChatText"] = GetChatMessagesToSave ();
			PhotonNetwork.room.SetCustomProperties(props);
		}
	}

	/// <summary>
	/// Target of BroadcastChatMessage, run on every client including the sender, so each client
	/// records the message itself.
	/// </summary>
	[RPC]
	void SendChatMessage(string text, string playerName = "") {
		SendChatMessage (new ChatMessage (playerName, text));
	}

	string[] GetChatMessagesToSave() {
		var messagesToSave = new List<string>();

		foreach(var message in chatMessages) {
			// Server and room notices are left out of the saved history.
			if(message.sender != "SERVER" && message.sender != "ROOM ENTER" && message.sender != "ROOM LEFT") {
				messagesToSave.Add(message.ToString());
			}
		}

		return messagesToSave.ToArray ();
	}
}
