/*
 * Scrolls a material's main texture. Each frame, x moves by speed times the frame time and y moves
 * by a random amount up to that step.
 */
using UnityEngine;

public class AcidAnimation : MonoBehaviour {

    public Material acidAnimation;
    public float speed = 0;
    Vector2 offset;

    void Start() {
        offset = new Vector2(0, 0);
    }

    void Update() {
        offset.x += Time.deltaTime * speed;
        offset.y += Time.deltaTime * Random.Range(0, speed);

        if(acidAnimation) {
            acidAnimation.SetTextureOffset("_MainTex", offset);
        }
    }
}
