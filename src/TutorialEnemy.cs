/*
 * Tracks a tutorial enemy's health and, once damage brings it to zero or below, runs the onDeath
 * delegates and then replaces the enemy with its ragdoll, explosion effect, kill sound and a
 * kill-feed entry. Damage arrives through OnReceiveDamage, and Start seeds currentHealth from
 * enemyHealth.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialEnemy : BaseBehaviour
{
    public int enemyHealth;
    public GameObject body;
    public ParticleSystem explosionFx;

    private int currentHealth;
    private bool alive = true;
    [HideInInspector]
    public List<EventDelegate> onDeath = new List<EventDelegate>();

    /*--------------------------------------------------------------------*/

    private void Start()
    {
        this.currentHealth = this.enemyHealth;
    }

    // Damages the enemy.
    private void OnReceiveDamage(int damage)
    {
        this.currentHealth -= damage;

        // The alive check lets the death path run once: with health 10, hits of 6 and 6 leave -2
        // and trigger it, and any later hit does nothing.
        if (this.currentHealth <= 0 && alive)
		{
			EventDelegate.Execute(this.onDeath);
            this.ExplodeToPieces();
			this.alive = false;
		}
    }
	
    /*--------------------------------------------------------------------*/
	
	public void ExplodeToPieces()
	{
		this.body.SetActive(false);

		if(this.explosionFx) {
			this.explosionFx.Simulate(0);
			this.explosionFx.Play();
		}
        
        // Play the kill sound.
        PlayerInfo localPlayer = Singleton<ServerManager>.instance.Player.GetComponentSafe<PlayerInfo>();
        AudioController.Play("KillSound", localPlayer.transform);

        // Add entry to KillZone
        Killzone.instance.AddTutorialKill(localPlayer.playerName,
                                          GetComponentSafe<TutorialEnemyName>().botName,
                                          localPlayer.GetComponentInChildrenSafe<WeaponChooser>().CurrentWeaponScript.weaponSpriteName);

		// The ragdoll gets a random 2D vector of length at most 3 before the enemy object is
		// destroyed.
		GetComponentSafe<RagdollScript>().Spawn(true, Random.insideUnitCircle * 3);
		Destroy(this.gameObject);
	}

}
