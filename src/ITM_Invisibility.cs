/*
 * Hides the player by swapping every material slot on the root's renderers for an invisibility
 * material, then restores the originals. Original material arrays are cached per renderer instance
 * ID and re-scanned on Awake and after customizations load. The owner and real teammates get the
 * outlined variant; everyone else gets the plain one.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Invisibility.
/// </summary>
public class ITM_Invisibility : ITM_PassiveItem 
{
	public Material invMaterial;
	public Material invMaterialOutlined;
	
	private Renderer[] _renderers;
	private Hashtable _matList = new Hashtable();

	private bool invisible = false;

	void Awake ()
	{
		GetAllMaterials();
	}

	void OnCustomizationsLoaded()
	{
		GetAllMaterials();
	}

	void GetAllMaterials ()
	{
		_renderers = rootGameObject.GetComponentsInChildren<Renderer>(true);
		
		foreach (Renderer rendererAux in _renderers) 
		{
			// Only the first-seen materials are kept, so a re-scan while invisible cannot cache
			// the invisibility material; newly added renderers are recorded.
			if (!_matList.ContainsKey(rendererAux.GetInstanceID())) 
			{
				_matList.Add(rendererAux.GetInstanceID(), rendererAux.materials);
			}
		}
		
		// Renderers found by a re-scan while active are switched at once.
		if (activated) 
		{
			ApplyEffect();
		}
	}

	public override void ApplyEffect ()
	{
		// If this is my view, it gets the outlined invisibility shader
		if (rootGameObject.GetPhotonView ().isMine) 
		{
			SetMaterial (invMaterialOutlined);
		} else 
		{
			// If im in any team and my Teammate is the owner
			Team t = rootGameObject.GetComponentSafe<TeamController>().Team;
			Team localPlayerTeam = ServerManager.instance.Player.GetComponentSafe<TeamController> ().Team;
			
			// NoTeam and NotAssigned never count as shared teams, so without real teams only the
			// owner sees the outline.
			if (t != Team.NoTeam && t != Team.NotAssigned && (t == localPlayerTeam))
			{
				SetMaterial (invMaterialOutlined);
			} 
			else // im not the owner
			{
				SetMaterial (invMaterial);
			}
		}
	}

	public override void RemoveEffect ()
	{
		ResetMaterial ();
	}
	
	public void SetMaterial(Material mat)
	{
		if(mat == null)
		{
			Debug.LogWarning("no Material defined to set on GameObject: " + name);
			return;
		}
		
		foreach (Renderer renderer in _renderers) 
		{
			if(renderer)
			{
				// One slot per existing material keeps the slot count unchanged.
				Material[] _mats = new Material[renderer.materials.Length];
				
				for (int i = 0; i < renderer.materials.Length; i++) 
				{
					_mats[i] = mat;
				}

				// WeaponFX renderers keep their materials, but they are still cached and
				// reassigned on reset.
				if(renderer.gameObject.tag != "WeaponFX")
					renderer.materials = _mats;
			}
		}
	}
	
	public void ResetMaterial()
	{
		foreach (Renderer renderer in _renderers) 
		{
			if(renderer == null) GA.API.Error.NewEvent(GA_Error.SeverityType.error, "Null renderer invisibility");
				// Renderers destroyed since caching are logged and skipped.
				if (renderer != null && _matList[renderer.GetInstanceID()] != null)
			{
				renderer.materials = _matList[renderer.GetInstanceID()] as Material[];
			}
		}
	}
}
