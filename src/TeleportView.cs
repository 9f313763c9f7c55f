/*
 * Plays particle effects for the Teleport component on the same object. While the teleport is
 * active, the entry or exit loop plays depending on entryPoint; otherwise both loops stop.
 * OnTeleport restarts the departure or arrival burst, and TeleportEmitter emits a single teleport
 * particle.
 */
using UnityEngine;

public class TeleportView : BaseBehaviour {

    public ParticleSystem entryTeleportActiveParticle;
    public ParticleSystem exitTeleportActiveParticle;

    public ParticleSystem teleportEffect;
    public ParticleSystem arriveEffect;

    Teleport teleport;

    void Start() {
        teleport = GetComponentSafe<Teleport>();
    }

    void Update() {
        if(teleport.IsActive) {
            if(teleport.entryPoint) {
                if(!entryTeleportActiveParticle.isPlaying)
                    entryTeleportActiveParticle.Play();
            } else {
                if(!exitTeleportActiveParticle.isPlaying)
                    exitTeleportActiveParticle.Play();
            }
        } else {
            entryTeleportActiveParticle.Stop();
            exitTeleportActiveParticle.Stop();
        }
    }

    void OnTeleport(bool isEntryPoint = true) {
        if(isEntryPoint) {
            // Simulate(0) rewinds the system, so Play starts the burst fresh even if it is still
            // running.
            teleportEffect.Simulate(0);
            teleportEffect.Play();
        } else {
            arriveEffect.Simulate(0);
            arriveEffect.Play();
        }
    }

    void TeleportEmitter() {
        teleportEffect.Emit(1);
    }
}
