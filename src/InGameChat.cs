/*
 * Runs the chat panel. Messages from ChatController get NGUI colour tags chosen by sender kind and
 * are appended to a scrolling text list, and the local player's typed text is broadcast with the
 * sender written as "name@Team". Each frame the fade tween restarts while Z is held, while typing
 * or once the game has finished, and otherwise plays forward. The typing flag is copied to the
 * local PlayerInfo.
 */
using UnityEngine;
using System;

public class InGameChat : GUIWidget {
	
		[Serializable]
		public class ChatMessageColors {
				public Color normalTextColor;
				public Color devColor;
				public Color playerNameColor;
				public Color playerTeamANameColor;
				public Color playerTeamBNameColor;
				public Color serverMessageColor;
				public Color roomEnterMessageColor;
				public Color roomLeftMessageColor;
		}
		
		public UIInput chatInput;
		public UITextList textList;
		public TweenAlpha chatAlpha;
		public ChatMessageColors colors;
	
		private PlayerInfo playerInfo;
		
		// Use this for initialization
		void Start () {

				ChatController.instance.onNewMessageReceived += OnNewChatMessage;
				
		}

		protected override void SetupComponents (GameObject localPlayer)
		{
				playerInfo = localPlayer.GetComponentSafe<PlayerInfo>();
		}
	
		/// <summary>
		/// The senders "SERVER", "ROOM ENTER" and "ROOM LEFT" pick fixed colours, an empty sender
		/// passes the message through unchanged, and any other sender is treated as a player.
		/// </summary>
		void OnNewChatMessage(ChatMessage msg) {
				string fullMessage = string.Empty;

				switch (msg.sender) {
				case "SERVER":
						fullMessage = TaggedEncodedColor (colors.serverMessageColor) + NGUIText.StripSymbols (msg.message);
						break;
					
				case "ROOM ENTER":
						fullMessage = TaggedEncodedColor (colors.roomEnterMessageColor) + NGUIText.StripSymbols (msg.message);
						break;
					
				case "ROOM LEFT":
						fullMessage = TaggedEncodedColor (colors.roomLeftMessageColor) + NGUIText.StripSymbols(msg.message);
						break;

				// Only this case keeps the message's markup, because StripSymbols is not applied.
				case "":
						fullMessage = msg.message;
						break;

				default:
						string strippedSender = NGUIText.StripSymbols (msg.sender);

						string tag = string.Empty;
						string playerName = string.Empty;
						
						if (msg.sender.Contains("[Dev]")) {
							tag = "[Dev]";
								playerName = strippedSender.Replace("[Dev]", string.Empty);
						}
						else {
								playerName = strippedSender;
						}
						
						// For "Ann@TeamA" this builds the devColor tag, an empty tag, "[-]", the
						// TeamA colour with "Ann", "[-]: " and then the stripped message.
						fullMessage =
								TaggedEncodedColor (colors.devColor) +
								tag + "[-]" +
								ColoredPlayerName (playerName) +
								"[-]: " +
								NGUIText.StripSymbols (msg.message);
						break;
				}

				// Every message ends with the normal text colour tag.
				fullMessage += TaggedEncodedColor(colors.normalTextColor);
				
				chatAlpha.ResetToBeginning();
				chatAlpha.PlayForward();

				textList.Add(fullMessage);
				// A scroll value of 1 moves the list to the newest line.
				textList.scrollValue = 1;
				
				
		}
	
		void Update() {
				if (Input.GetKey (KeyCode.Z) || chatInput.isSelected || ServerManager.instance.CurrentGameState == ServerManager.GameState.finish) {
						chatAlpha.ResetToBeginning();
				}
				else {
						chatAlpha.PlayForward();
				}

				if (playerInfo != null) {
						playerInfo.IsTyping = chatInput.isSelected;
				}
		}
	
		public void OnChatSubmit() {

				string text = NGUIText.StripSymbols(UIInput.current.value);

				if (!string.IsNullOrEmpty(text)) {
						Team playerCurrentTeam = ServerManager.instance.Player.GetComponentSafe<TeamController>().Team;
						// Writes the "name@Team" form that ColoredPlayerName splits apart again on
						// receipt.
						string sender = UserManager.instance.user.name + "@" + playerCurrentTeam;
						
						ChatController.instance.BroadcastChatMessage(text, sender);
				}

				// The input is cleared and deselected even when nothing was sent.
				UIInput.current.value = string.Empty;
				UIInput.current.isSelected = false;

		}

		private string ColoredPlayerName(string playerName) {
		        // The team follows the last "@", so a name may hold "@"; a name without "@" has no
		        // team part, and an unknown team name makes Enum.Parse throw.
		        string[] nameTeamPair = playerName.Split(new char[] { '@' });
		        // For "a@b@TeamB" the name becomes "a@b" and the team TeamB; teams other than
		        // TeamA and TeamB keep playerNameColor.
		        playerName = string.Join("@", nameTeamPair, 0, nameTeamPair.Length - 1);

		        Team team = (Team)Enum.Parse(typeof(Team), nameTeamPair[nameTeamPair.Length - 1]);

		        string color = TaggedEncodedColor(colors.playerNameColor);

		        switch (team)
		        {
		            case Team.TeamA:
		                color = TaggedEncodedColor(colors.playerTeamANameColor);
		                break;

		            case Team.TeamB:
		                color = TaggedEncodedColor(colors.playerTeamBNameColor);
		                break;
		        }

		        return color + playerName;
		}
	
	private string TaggedEncodedColor(Color c) {
			// Wraps NGUI's hex encoding of the colour in brackets to form an inline colour tag.
			return "[" + NGUIText.EncodeColor(c) + "]";
	}
}
