/*
    FearController.cs
    
    Applies and clears the fear (disarm) state on the player,
    controlled by RPCs
*/

using UnityEngine;

/// <summary>
/// Puts the player into a timed fear state and clears it when the time runs out, on death or
/// through the RPC.
/// </summary>
public class FearController : BaseBehaviour {

    private PlayerInfo info;

    public ParticleSystem disarmFx;

	public bool IsFear {
		get {
			return info.isFeared;
		}
		set {
			// Acts only on a change. The broadcasts go out before info.isFeared is updated, so
			// receivers still read the old value.
			if (value != info.isFeared) {
				if (value) {
					PlayDisarmFx();
					BroadcastMessage("OnFearBegin", SendMessageOptions.DontRequireReceiver);
				} else {
					BroadcastMessage("OnFearEnd", SendMessageOptions.DontRequireReceiver);
				}
				info.isFeared = value;
			}
		}
	}

    private float timer;

    void Start() {
        info = this.GetComponentSafe<PlayerInfo>();
    }

    /// <summary>
    /// Ignored while invincible or dead; otherwise it replaces any remaining time rather than
    /// adding to it.
    /// </summary>
    [RPC]
    void SetFear(float time) {

        if (info.IsInvencible || info.IsDead) {
            return;
        }

        timer = time;
		IsFear = true;

	}

    /// <summary>
    /// SetFear(2) keeps fear for about two seconds of frames, after which DisableFear runs.
    /// </summary>
    void Update() {

        if (timer > 0.0f) {
            timer -= Time.deltaTime;
        } else if (timer <= 0.0f && info.isFeared) {
			DisableFear();
        }

    }
	
    /// <summary>
    /// Only the owner clears fear on death.
    /// </summary>
    void Death() {
        if (photonView.isMine) {
			DisableFear();
        }
    }

	void DisableFear() {
		timer = 0.0f;
		IsFear = false;
	}

    void PlayDisarmFx() {
		// Play sfx
        if (photonView.isMine)
		    AudioController.Play("Disarm", transform);

		// Simulate(0) rewinds the effect so it restarts from the beginning.
		disarmFx.Simulate(0.0f);
		disarmFx.Play();
	}
}
