/*
 * Shows a post-tutorial panel that animates an XP bar from the player's starting XP to the user's
 * current XP. XPBar splits XP into levels of 1000: the bar width shows progress within the current
 * level, and the label shows the level. On tutorial completion the panel is activated, one frame
 * passes, and then the bar animation starts. The Yay button hides this object and calls
 * CreateAccountOrGoToLobby.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class XPBar
{
	public UIWidget container;
	public UISprite foregroundOld;
	public UISprite foregroundNew;
	public UILabel lvlLabel;
	public bool fixedTimeAnimation = false;
	public int xpIncreaseVelocity = 10;
	public Action onLevelUp;

	private int CalculateXPWidth(int XP)
	{
		// Only progress within the current thousand counts; for example, 2350 XP gives 350/1000 of
		// the width, which is 105 on a 300-wide bar.
		return (int)(((XP % 1000) / 1000f) * container.width);
	}

	private int GetLevel(float xp) 
	{
		// Levels start at 1: 0 to 999 XP is level 1 and 1000 is level 2.
		return Mathf.FloorToInt((xp / 1000) + 1);
	}

	public void SetupXPBar(float oldXP, float newXP)
	{
		foregroundOld.width = CalculateXPWidth((int)oldXP);
		foregroundNew.width = CalculateXPWidth((int)newXP);

		if(GetLevel(oldXP) < GetLevel(newXP))
		{
			// After a level change, the old-progress bar shrinks to 2 so that only progress in the
			// new level shows.
			foregroundOld.width = 2;
		}
	}

	public IEnumerator AnimateXPBar(float initialXP, float finalXP)
	{
		float oldXp = initialXP;
		float newXp = finalXP;

		SetupXPBar(initialXP, finalXP);

		float currentXp = oldXp;
		float velocity = xpIncreaseVelocity;

		if(fixedTimeAnimation == true)
		{
			// In fixed-time mode xpIncreaseVelocity is read as a duration and gives a rate: 500 XP
			// over 10 gives 50 XP per second, and no gain is taken as 1 XP so the loop ends. The
			// field is kept, so a second run reads it the same.
			velocity = Mathf.Max(newXp - oldXp, 1) / xpIncreaseVelocity;
		}

		while(currentXp <= newXp)
		{
			int tempLevel = GetLevel(currentXp);
			currentXp += velocity * Time.deltaTime;
			SetupXPBar(initialXP, currentXp);
			lvlLabel.text = string.Format("Lvl {0}", GetLevel(currentXp));

			// onLevelUp fires on each frame whose step crosses a multiple of 1000.
			if(GetLevel(currentXp) > tempLevel && onLevelUp != null)
			{
				onLevelUp();
			}

			yield return null;
		}
	}
}

public class TutorialCompleteGUI : GUIWidget 
{
	public UIWidget widget;
	public XPBar xpBar;

	private void Awake()
	{
		widget.gameObject.SetActive(false);
	}

	private void Start () 
	{
		TutorialManager.instance.onTutorialComplete += Show;
	}

	protected override void ShowWidget ()
	{
		base.ShowWidget ();
	}

	private void Show()
	{
		StartCoroutine(PostTutorial());
	}

	private IEnumerator PostTutorial()
	{
		widget.gameObject.SetActive(true);

		yield return null;

		XPController xp = Singleton<ServerManager>.instance.Player.GetComponentSafe<XPController>();

		StartCoroutine(xpBar.AnimateXPBar(xp.initialXp, Singleton<UserManager>.instance.user.xp));
	}

	public void OnYayClick()
	{
		gameObject.SetActive(false);
		Singleton<TutorialInitialScreenController>.instance.CreateAccountOrGoToLobby();
	}
}
