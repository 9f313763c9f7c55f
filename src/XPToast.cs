/*
 * Merges XP gains into one toast. Each AddXP adds to the running total and restarts a half-second
 * delay, so gains within 0.5 s of each other merge; for example, 10 then 15 shows + 25 XP.
 * StartToast replays every tween and resets the total to zero.
 */
using UnityEngine;

public class XPToast : Toast
{
    public UITweener[] tweens;

    protected float currentAmount = 0;
    protected float timer = 0;

    private void FixedUpdate()
    {
        if(timer > 0)
        {
            timer -= Time.deltaTime;

            if(timer <= 0)
            {
                StartToast();
            }
        }
    }

    public void AddXP(float amount, Transform target)
    {
        follow.target = target;

        currentAmount += amount;
        CancelInvoke("StartToast");
        Invoke("StartToast", 0.5f);
    }

    public void StartToast()
    {
        gameObject.SetActive(true);

        toastLabel.text = string.Format("+ {0} XP!", currentAmount);;

        foreach(UITweener tween in tweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }

        currentAmount = 0;
    }
}
