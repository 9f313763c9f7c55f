/*
 * Passive item that, while activated, lightens the player, adds speed modifiers to movement and
 * jetpack, keeps jetpack fuel full and plays audio tied to jetpack use. ApplyEffect and
 * RemoveEffect are driven by the ITM_PassiveItem timer, and Start must have found the components
 * before either runs.
 */
using UnityEngine;

public class ITM_Overclock : ITM_PassiveItem {

	public float strength = 3;
	public float jetpackSpeedModifier = 2;

	private RigidbodyMovement rigidbodyMovement;
	private Jetpack jetpack;
	private PlayerInfo pinfo;

	private AudioObject jetpackAudioLoop;

	public ParticleSystem overclockFx;
	public ParticleSystem overclockFxStopped;

	private bool isJetpackOn = false;
	public bool IsJetpackOn {
		get { return isJetpackOn; }
		// Effects fire only on a change, so setting the same value every frame starts the audio
		// loop only once.
		set {
			if( value != isJetpackOn ) {
				if ( value ) {
					PlayJetpackEffect();
				} else {
					StopJetpackEffect();
				}
				isJetpackOn = value;
			}
		}
	}

	private void PlayJetpackEffect() {
		jetpackAudioLoop = AudioController.Play( "JetpackOver", transform );
	}
	
	private void StopJetpackEffect() {
	    if(jetpackAudioLoop) {
    		jetpackAudioLoop.Stop();
    		jetpackAudioLoop = null;
		}
	}

	void Start() {

		rigidbodyMovement = rootGameObject.GetComponentSafe<RigidbodyMovement>();
		jetpack = rootGameObject.GetComponentSafe<Jetpack>();
		pinfo = rootGameObject.GetComponentSafe<PlayerInfo>();
	}

	void HandleParticleFxStopped() {
		// The stopped-state particles emit only while speed is at most 10.
		if (transform.root.rigidbody.velocity.magnitude > 10) {
			overclockFxStopped.emissionRate = 0;
		}
		else {
			overclockFxStopped.emissionRate = 100;
		}
	}
	
	void Update () {


		if(activated) {

			HandleParticleFxStopped();

			jetpack.fuel = jetpack.maxFuel;	

			IsJetpackOn = pinfo.isJetpackOn;

			isJetpackOn = pinfo.isJetpackOn;

			if(isJetpackOn) {
				if(Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D)) {
					AudioController.Play("JetpackOverMove", transform);
				}
			}

		}	
		
	}

	public override void ApplyEffect() {
		base.ApplyEffect();
		rigidbodyMovement.gravity = 30;
		// Mass is divided by strength, for example 1 / 3 ≈ 0.33; RemoveEffect sets mass to 1
		// directly.
		rootGameObject.rigidbody.mass = rootGameObject.rigidbody.mass/strength;
		rigidbodyMovement.AddModifier("Overclock", strength);
		jetpack.AddModifier("Overclock", jetpackSpeedModifier);
		overclockFx.Simulate(0);
		overclockFx.Play();
	}

	public override void RemoveEffect() {
		base.RemoveEffect();
		rigidbodyMovement.gravity = 0;
		rootGameObject.rigidbody.mass = 1;
		rigidbodyMovement.RemoveModifier("Overclock");
		jetpack.RemoveModifier("Overclock");
		overclockFx.Stop();
		StopJetpackEffect();
	}

	/// <summary>
	/// Stops the audio loop if the object is disabled while the effect is running.
	/// </summary>
	void OnDisable() {
		StopJetpackEffect();
	}
}
