/*
 * Spawns a physics ragdoll when a player dies. Update estimates the player's velocity from how far
 * the root moved since the last frame. Spawn puts a randomly chosen ragdoll at the body, turned to
 * match its facing, throws every rigidbody with that velocity plus a random push, and destroys it
 * after timeToDisapear seconds.
 */
using UnityEngine;

public class RagdollScript : BaseBehaviour {

    public GameObject ragdolls;
    public GameObject playerBody;
    public string Robot_SH_ROOTJ = "Robot_SH_ROOTJ";
    public float timeToDisapear = 3.5f;
    public float breakPercentage = 0.3f;
    
    Transform ragdollRoot;
	Transform playerRagdollInstantiated;
	Vector3 currentVelocity;
	Vector3 lastPos;
    CharacterJoint[] ragdollJoints;
	Rigidbody[] ragdollRigidbodies;

	void Start() {
	}
    
    void Update() {
		
        // The velocity is the root's per-frame displacement divided by the frame time.
        this.currentVelocity = (transform.root.position - this.lastPos) / Time.deltaTime;
        this.lastPos = transform.root.position;
    }

    public void Spawn(bool active, Vector3 velocity) {

        if (active) {
	        
            // Picks a child of ragdolls at random, so ragdolls needs at least one child.
            int i = Random.Range(0, ragdolls.transform.childCount);
            
			// The ragdoll's yaw is the body's local yaw plus 90 degrees.
			this.playerRagdollInstantiated = Instantiate(ragdolls.transform.GetChild(i), playerBody.transform.position, Quaternion.Euler(Vector3.up * (90 + playerBody.transform.localRotation.eulerAngles.y))) as Transform;

            this.ragdollRigidbodies = this.playerRagdollInstantiated.GetComponentsInChildren<Rigidbody>();

            foreach (var item in ragdollRigidbodies)
                item.AddForce(this.currentVelocity + Vector3.up * Random.Range(-10, 100) + Vector3.right * Random.Range(-100, 100), ForceMode.Impulse);
         
            Destroy(playerRagdollInstantiated.gameObject, timeToDisapear);
        }
    }
}
