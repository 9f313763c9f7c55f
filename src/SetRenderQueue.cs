using UnityEngine;

/// <summary>
/// Simple script that when added to game objects will allow you to adjust the render queue without touching its shared material.
/// </summary>

public class SetRenderQueue : MonoBehaviour
{
	/// <summary>
	/// Gives this object its own copy of the material so the render queue changes here only; 3000
	/// is Unity's transparent queue.
	/// </summary>
	public int renderQueue = 3000;

	Material mMat = null;

	void Start () { Set(); }

	[Button]
	public void Set ()
	{
		Renderer ren = renderer;

		if (ren == null)
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			// Falls back to the particle system's renderer when the object has no plain renderer.
			if (ps != null) ren = ps.renderer;
		}

		if (ren != null)
		{
			if (mMat != null) Destroy(mMat);
			mMat = new Material(ren.sharedMaterial);
			mMat.renderQueue = renderQueue;
			ren.material = mMat;
		}
	}

	void OnDestroy ()
	{
		// The copied material belongs to this component, so it is destroyed with it.
		if (mMat != null)
			Destroy(mMat);
	}
}
