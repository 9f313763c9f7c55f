/*
 * Stretches a two-point LineRenderer along the object's up axis, taking its length and width from
 * the scale, and scrolls its texture over time. It also runs in the editor.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public class LaserPrefabFX : BaseBehaviour {
    
    public LineRenderer lr;
    Vector3 pos1;
    Vector3 pos2;
    
    float scrollSpeed = 1.0f;
    
	void Start () {
        lr = this.GetComponentSafe<LineRenderer>();
	}
	
	void Update () {
        
        // The ends sit half the y scale above and below the centre, so a y scale of 4 gives a
        // 4-unit line.
        pos1 = (transform.position + transform.up * (transform.localScale.y / 2));
        pos2 = (transform.position - transform.up * (transform.localScale.y / 2));
        
        lr.SetWidth(transform.localScale.x, transform.localScale.x);
        lr.SetPosition(0, pos1);
        lr.SetPosition(1, pos2);
	}
    
    void FixedUpdate() {
        float newOffset = Time.time * scrollSpeed;
        lr.renderer.material.mainTextureOffset = new Vector2(newOffset, 0);
    }

}
