/*
 * Draws tex as an editor gizmo icon at each child's position, looked up by the texture's name.
 */
using UnityEngine;

public class DrawGizmoTextureOnChildren : MonoBehaviour {

	public Texture tex;

	private void OnDrawGizmos ()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Gizmos.DrawIcon(transform.GetChild(i).position, tex.name, true);
		}
	}
}
