/*
 * Every frame sets the particle colour to the colour paired by index with an enabled trail
 * renderer; when several are enabled, the last one wins.
 */
using UnityEngine;

public class PlasmaDestroyFx : BaseBehaviour {
	
	public TrailRenderer[] trailRenderers;
	public Color[] color;
	public ParticleSystem ps;
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		int i = 0;
		foreach(var item in trailRenderers)
		{
			if(item.enabled)
			{
				ps.startColor = color[i];
			}
			i++;
		}
	}
}
