/*
 * Opens and closes through Animator triggers. Opening disables the collider so players can pass,
 * and 0.1 s later it replays every particle effect in doorFx.
 */
using UnityEngine;

public class Door : BaseBehaviour {

	public bool beginsOpen;
	
	private Animator animator;

	public ParticleSystem[] doorFx;

	private void Start()
	{
		animator = this.GetComponentSafe<Animator>();

		if (beginsOpen)
		{
			Open();
		}
	}

	public void Open()
	{
		collider.enabled = false;
		animator.SetTrigger("Open");
		Invoke("PlayOpenFx", 0.1f);
	}

	public void Close()
	{
		collider.enabled = true;
		animator.SetTrigger("Close");
	}

	void PlayOpenFx()
	{
		foreach (ParticleSystem fx in doorFx)
		{
			fx.Simulate(0); // So it plays the entire animation
			fx.Play();
		}
	}
}
