/*
 * Lists tracked objects for the local player only: enemies inside a distance ring, and all
 * friends. Awake disables remote copies, where both queries return empty lists.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class Radar : BaseBehaviour {
	
	public bool forceRadar;
	
	public float minRadius= 30;
	public float maxRadius = 150;
	
	void Awake () {
		if(!photonView.isMine)
		{
			enabled = false;
		}
	}
	void Start () {	
		
	}
	
	bool IsInRange(Trackable trackable)
	{
		float distance = Vector3.Distance (trackable.transform.position, transform.position);
		// The ring is inclusive: with the defaults, an enemy 20 units away is too close and one
		// exactly 150 away still counts.
		return distance >= minRadius && distance <= maxRadius;
	}
	
	public List<Trackable> EnemiesInRange()
	{
		if(enabled) {
			return Trackable.trackableObjects.Where((e) => {
				return e.isEnemy && IsInRange(e); 
			}).ToList();
		}
		return new List<Trackable>();
	}
	
	public List<Trackable> Friends()
	{
		if(enabled) {
			return Trackable.trackableObjects.Where((e) => {
				// Friends have no range limit; the player's own trackable is excluded by comparing
				// views.
				return e.isEnemy == false && e.photonView != photonView; 
			}).ToList();
		}
		return new List<Trackable>();
	}
		
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(0,1,0,0.4f);
		
		Gizmos.DrawWireSphere(transform.position, minRadius);
		
		Gizmos.color = new Color(1,0,0,0.3f);
		Gizmos.DrawWireSphere(transform.position, maxRadius);		
	}
}
