/*
 * Streams a player's PlayerInfo each Photon serialize tick. The owner reads the fields into locals
 * and writes them in a fixed order; other clients read them back in the same order and apply them.
 * Some values are applied through properties, which start or stop effects on a change. The others,
 * such as isTyping, are written straight to fields, so receivers never block input for another
 * player's typing.
 */
using UnityEngine;

public class PlayerSync : BaseBehaviour {

    PlayerInfo info;

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo netInfo) {

		// The defaults are overwritten by the read or write below. On the receiving side,
		// Serialize fills each variable from the stream.
		int currentHealth = 0;
		int currentKills = 0;
        int currentDeaths = 0;
		int damage = 0;
        int streak = 0;
        int level = 0;
		int ping = 0;
        string playerName = string.Empty;
        string facebookId = string.Empty;
		bool isGhost = false;
		bool jetpackOn = false;
        bool isShooting = false;
        bool isTyping = false;
        bool inTunnel = false;
		bool invencible = false;
        bool isFeared = false;

        if (photonView) {

            // The write order must match the read order below exactly. Adding a value means adding
            // it at the same place in both branches.
            if (stream.isWriting) {

                currentHealth = info.CurrentHealth;
                
                currentKills = info.CurrentKills;
                currentDeaths = info.CurrentDeaths;
                playerName = info.playerName;
                facebookId = info.playerFacebookId;
                // isGhost and invencible both carry IsSpawning.
                isGhost = info.IsSpawning;
				
				ping = info.ping;
				jetpackOn = info.isJetpackOn;
                isShooting = info.isShooting;
                isTyping = info.isTyping;
                inTunnel = info.isInTunnel;
				invencible = info.IsSpawning;
                damage = info.CurrentDamageDealt;
                streak = info.currentKillStreak;
                level = info.currentLevel;
                isFeared = info.isFeared;

                stream.Serialize(ref currentHealth);
                stream.Serialize(ref currentKills);
                stream.Serialize(ref currentDeaths);
                stream.Serialize(ref isGhost);
				
				stream.Serialize(ref ping);
				stream.Serialize(ref jetpackOn); 
                stream.Serialize(ref isShooting);
                stream.Serialize(ref isTyping);
                stream.Serialize(ref inTunnel);
				stream.Serialize(ref invencible);
                stream.Serialize(ref damage);
                stream.Serialize(ref streak);
                stream.Serialize(ref level);
                stream.Serialize(ref isFeared);

                stream.Serialize(ref playerName);
                stream.Serialize(ref facebookId);
            }
            else {
                stream.Serialize(ref currentHealth);

                stream.Serialize(ref currentKills);
                stream.Serialize(ref currentDeaths);
                stream.Serialize(ref isGhost);

				stream.Serialize(ref ping);
				stream.Serialize(ref jetpackOn);
                stream.Serialize(ref isShooting);
                stream.Serialize(ref isTyping);
                stream.Serialize(ref inTunnel);
				stream.Serialize(ref invencible);
                stream.Serialize(ref damage);
                stream.Serialize(ref streak);
                stream.Serialize(ref level);
                stream.Serialize(ref isFeared);
                stream.Serialize(ref playerName);
                stream.Serialize(ref facebookId);

                // Applied through properties, so health and the counters are encoded again on each
                // receiving client.
                info.CurrentHealth = currentHealth;

                info.CurrentKills = currentKills;
                info.CurrentDeaths = currentDeaths;
                info.playerName = playerName;
                info.playerFacebookId = facebookId;
                // IsSpawning is set twice from the same sent value, so the spawn effect changes at
                // most once per tick.
                info.IsSpawning = isGhost;
				
				info.ping = ping;
				// Through the property, so a remote player's jetpack sound and particles start and
				// stop with the owner's.
				info.IsJetpackOn = jetpackOn;
                info.isShooting = isShooting;
                info.isTyping = isTyping;
                info.isInTunnel = inTunnel;
				info.IsSpawning = invencible;
                info.CurrentDamageDealt = damage;
                info.currentKillStreak = streak;
                info.currentLevel = level;
                info.isFeared = isFeared;
            }
        }
    }

    void Awake() {
        info = this.GetComponentSafe<PlayerInfo>();
    }
}
