/*
 * Post-game XP bar. SetupComponents takes the local player's XPController, and ShowWidget starts a
 * coroutine that grows the bar from that controller's initial XP to the user's current XP. The
 * coroutine also updates the level label, waits timeToWait seconds and raises
 * onXpBarAnimationComplete. The old bar marks the XP held before the match, and the new bar marks
 * the growing total.
 */
using UnityEngine;
using System.Collections;

public class PostGameXPBar : GUIWidget {
    public UISprite foregroundOld;
    public UISprite foregroundNew;

    public UILabel lvlLabel;

    public static PostGameXPBar instance = null;

    XPController xp;
    public int xpIncreaseVelocity = 10;
    public float timeToWait = 2;

    public GUIMessage onXpBarAnimationComplete;

    void Awake()
    {
        instance = this;
        base.Awake();
    }

    protected override void SetupComponents(GameObject localPlayer)
    {
        base.SetupComponents(localPlayer);
        xp = localPlayer.GetComponentSafe<XPController>();
    }

    protected override void ShowWidget()
    {
        base.ShowWidget();
        StartCoroutine(AnimateXPBar());
    }

    /// <summary>
    /// Each 1000 XP fills a 400-wide bar: 2350 XP gives 350 / 1000 * 400 = 140, and exact multiples
    /// of 1000 give 0.
    /// </summary>
    int CalculateXPWidth(int XP)
    {
        return (int)((XP % 1000) / 1000f * 400f);
    }

    IEnumerator AnimateXPBar()
    {
        int oldXp = (int)xp.initialXp;
        int newXp = (int)Singleton<UserManager>.instance.user.xp;

        foregroundOld.width = CalculateXPWidth(oldXp);
        foregroundNew.width = foregroundOld.width;
        int currentXp = oldXp;

        // The comparison is <=, so the last step goes up to xpIncreaseVelocity past newXp; the bar
        // and level show at most newXp. The step is per frame, so speed depends on frame rate.
        while (currentXp <= newXp)
        {
            currentXp += xpIncreaseVelocity;
            int shownXp = Mathf.Min(currentXp, newXp);
            foregroundNew.width = CalculateXPWidth(shownXp);
            // Right after crossing a multiple of 1000 the new bar restarts near zero, so the old
            // bar shrinks to 2 and stops showing the previous level's fill; with a velocity of 10,
            // 3005 XP gives width 2.
            if (CalculateXPWidth(shownXp) <= xpIncreaseVelocity)
            {
                foregroundOld.width = 2;
            }
            // Integer division picks the level: 2420 XP gives 2 + 1, shown as "Lvl 3".
            lvlLabel.text = string.Format("Lvl {0}", Mathf.FloorToInt(shownXp / 1000) + 1);
            yield return null;
        }

        yield return new WaitForSeconds(timeToWait);
        if (onXpBarAnimationComplete != null)
        {
            onXpBarAnimationComplete();
        }
    }
}
