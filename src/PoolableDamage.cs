/*
 * Floating damage number for the object pool. It appears at a random offset of up to 0.75 units in
 * x and y, takes its tint and scale from the damage, and counts as finished when its animation
 * stops.
 */
using UnityEngine;

public class PoolableDamage : PoolableInterface {
	
	public Color colorLow;
	public Color colorHigh;
	
	public override void Kill () {
		if (animation) {
			animation.Stop("damageText");
		}
	}
	
	public override bool Finished () {
		return !animation.isPlaying;
	}
	
    public void PlayEffect (Vector3 position, int damage) {
		transform.position = position + new Vector3(Random.Range(-0.75f, 0.75f), Random.Range(-0.75f, 0.75f));

		TextMesh textmesh = GetComponentInChildrenSafe<TextMesh>(false);
		textmesh.text = damage.ToString();
		
		textmesh.renderer.material.color = GetDamageColor(damage);
		textmesh.transform.localScale = GetDamageSize(damage);
		
		textmesh.gameObject.transform.parent.transform.localScale = GetDamageSize(damage);
		
		animation.Play("damageText");
	}
	
	Color GetDamageColor(int damage) {
		// Example: 50 damage sits halfway between colorLow and colorHigh; Lerp clamps, so 100 or
		// more gives colorHigh.
		return Color.Lerp(colorLow, colorHigh, (float)damage / 100);
	}
	
	Vector3 GetDamageSize(int damage) {
		// Example: scale runs from 0.5 at no damage to 1.5 at 200 or more, so 100 damage gives
		// 1.0.
		return Vector3.Lerp(new Vector3(0.5f, 0.5f, 0.5f), new Vector3(1.5f, 1.5f, 1.5f), (float)damage / 200);
	}
}
