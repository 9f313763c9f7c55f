/*
 * Draws a wire sphere of the set radius and color around each direct child in the editor.
 */
using UnityEngine;

public class DrawGizmosOnChildren : MonoBehaviour {

	public float radius;
	public Color color;

	private void OnDrawGizmos ()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Gizmos.color = color;
			Gizmos.DrawWireSphere(transform.GetChild(i).position, radius);
		}
	}
}
