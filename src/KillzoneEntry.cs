/*
 * Fills one kill-feed row. Each setup overload starts the background alpha tween over fadeTime,
 * fills the two name labels, and sets the icon sprite named weapon plus "_Icon". It colours the
 * background when the local user is the killer or the victim. Rows built from a KillEvent also
 * colour names by team. OnTweenFinished destroys the row.
 */
using UnityEngine;

public class KillzoneEntry : BaseBehaviour {
	
		public UISprite background;
		public UILabel playerOneName;
		public UILabel playerTwoName;
		public UISprite weaponSprite;

		private TweenAlpha backgroundTween;
		
		public Color onKillColor;
		public Color onDeathColor;
		public Color teamAColor;
		public Color teamBColor;
	
		public void setup(string killer, string killed, string weapon, float fadeTime) {
				
				backgroundTween = background.gameObject.GetComponentSafe<TweenAlpha>();
				backgroundTween.duration = fadeTime;
				backgroundTween.PlayForward();
				
				playerOneName.text = killer;
				playerTwoName.text = killed;
				weaponSprite.spriteName = weapon + "_Icon";
				
				RescaleWeaponSprite();
				
				// Names are matched against the local user's name; the killer is checked first, so
				// if both match the kill colour wins.
				if (killer == UserManager.instance.user.name) {
						background.color = onKillColor;
						return;
				}
				
				if (killed == UserManager.instance.user.name) {
						background.color = onDeathColor;
						return;
				}
		}
	
		public void setup(KillEvent kill, float fadeTime) {
				
				backgroundTween = background.gameObject.GetComponentSafe<TweenAlpha>();
				backgroundTween.duration = fadeTime;
				backgroundTween.PlayForward();
				
				playerOneName.text = kill.killer.playerName;
				playerTwoName.text = kill.dead.playerName;
				weaponSprite.spriteName = kill.weapon + "_Icon";
				
				RescaleWeaponSprite();
				
				// The early returns mean team colouring below applies only to rows that don't
				// involve the local user.
				if (kill.killer.playerName == UserManager.instance.user.name) {
						background.color = onKillColor;
						return;
				}
				
				if (kill.dead.playerName == UserManager.instance.user.name) {
						background.color = onDeathColor;
						return;
				}
				
				Team killerTeam = kill.killer.GetComponentSafe<TeamController>().Team;
				Team deadTeam = kill.dead.GetComponentSafe<TeamController>().Team;
				
				// Teams other than TeamA and TeamB leave the label colour unchanged.
				if (killerTeam == Team.TeamA) {
						playerOneName.color = teamAColor;
				}
				else if (killerTeam == Team.TeamB) {
						playerOneName.color = teamBColor;
				}
				
				if (deadTeam == Team.TeamA) {
						playerTwoName.color = teamAColor;
				}
				else if (deadTeam == Team.TeamB) {
						playerTwoName.color = teamBColor;
				}

		}
	
		public void setupSuicide(string idiot, float fadeTime) {
				backgroundTween = background.gameObject.GetComponentSafe<TweenAlpha>();
				backgroundTween.duration = fadeTime;
				backgroundTween.PlayForward();
				
				// A suicide leaves the first slot empty and puts the player in the second, with
				// the fixed Suicide_Icon.
				playerOneName.text = string.Empty;
				playerTwoName.text = idiot;
				weaponSprite.spriteName = "Suicide_Icon";

				RescaleWeaponSprite();

				if (idiot == UserManager.instance.user.name) {
						background.color = onDeathColor;
				}
		}

		private void RescaleWeaponSprite() {
				// Sets the sprite to its native size first, so the half scale always gives half
				// the sprite's pixel size.
				weaponSprite.MakePixelPerfect();
				weaponSprite.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		}

		public void OnTweenFinished() {
				Destroy(gameObject);
		}
}
