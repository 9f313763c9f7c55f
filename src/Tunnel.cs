/*
 * Makes a tunnel see-through for the local player. Each FixedUpdate on the owning client casts a
 * ray 300 units along world −z against the Tunnel layer, records the hit tunnel in PlayerInfo and
 * tempTunnel, and lerps that tunnel's material alpha. The IsInTunnel setter swaps to the
 * transparent shader on entry; on exit, FadeTunnel restores the default shader once alpha climbs
 * back.
 */
using UnityEngine;
using System.Collections;

public class Tunnel : BaseBehaviour
{
	public float transparentValue = 0.5f;
	public float speed = 8f;
	
	private Color tempColor = new Color (0, 0, 0, 1);

	// Layer masks
	private int tunnelLayerMask;
	
	// Gameobjects
	public GameObject tempTunnel;

	// Shaders
	public Shader defaultTunnelShader;
	public Shader transparentTunnelShader;
	
	//playerStatus
	private PlayerInfo playerInfo;
	private bool isInTunnel;

	public bool IsInTunnel 
	{
		get 
		{
			return isInTunnel;
		}
		set 
		{
			if(value != isInTunnel)
			{
				if (value) 
				{
					ChangeMaterial (transparentTunnelShader);
				} 
				else 
				{
					ChangeMaterial (defaultTunnelShader);
				}

				isInTunnel = value;
			}
		}
	}

	void Start () 
	{
		tunnelLayerMask = GetLayerMask ("Tunnel");
		tempTunnel = null;
		playerInfo = GetComponentSafe<PlayerInfo> ();
	}        

	void FixedUpdate ()
	{
		if(photonView.isMine)
		{
			// Copied before the raycast updates the flag, so shader swaps trail the raycast result
			// by one FixedUpdate.
			IsInTunnel = playerInfo.isInTunnel;

			Ray ray = new Ray(transform.position, -(Vector3.forward));
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit, 300f, tunnelLayerMask))
			{
				// Define qual é a Tunnel
				playerInfo.isInTunnel = true;
				tempTunnel = hit.transform.gameObject;			
			}
			else
			{
				playerInfo.isInTunnel = false;
			}
			
			CheckInTunnel();
		}
	}

	void CheckInTunnel()
	{
		if(tempTunnel)
		{
			if(playerInfo.isInTunnel)
			{
				tempColor = tempTunnel.renderer.material.color;
				// E.g. alpha 1, transparentValue 0.5, speed 8, deltaTime 0.02: t = 0.16 gives 1 −
				// 0.5 × 0.16 = 0.92.
				tempColor.a = Mathf.Lerp(tempColor.a, transparentValue, speed * Time.deltaTime);
				tempTunnel.renderer.material.color = tempColor;	
			}
			else
			{
				// tempTunnel is still the last tunnel hit, and alpha is lerped from the cached
				// tempColor toward 1.
				tempColor.a = Mathf.Lerp(tempColor.a, 1f, speed * Time.deltaTime);
				tempTunnel.renderer.material.color = tempColor;
			}

		}
	}

	private void ChangeMaterial(Shader shader)
	{
		// With no default shader set, the tunnel's current shader is captured before the first
		// swap so it can be restored.
		if (shader != defaultTunnelShader && defaultTunnelShader == null)
		{
			defaultTunnelShader = tempTunnel.renderer.material.shader;
		}

		if (shader == defaultTunnelShader)
		{
			StartCoroutine("FadeTunnel");
		}
		else
		{
			tempTunnel.renderer.material.shader = shader;
		}
	}

	IEnumerator FadeTunnel()
	{
		// Waits for the fade-out in CheckInTunnel to raise alpha above 0.9 before switching back
		// to the opaque shader.
		while(tempColor.a < 0.9f)
		{
			yield return null;
		}
		tempTunnel.renderer.material.shader = defaultTunnelShader;
	}
}
