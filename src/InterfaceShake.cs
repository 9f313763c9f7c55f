/*
 * Jitters this object's position like the camera shake and returns it to where it started once the
 * shake ends. Unlike GameCamera, only shake decays here, and shakeAmount stays at the value it was
 * given.
 */
using UnityEngine;

public class InterfaceShake : Singleton<InterfaceShake> {

    float shake = 0f;
    float shakeAmount = 0f;
    float decreaseFactor = 0f;

    bool isShaking = false;

    Vector3 tempPos;

    void Start() {

    }

    void Update() {
        ShakeEffect();
    }

    void ShakeEffect() {
        // The saved position is restored only on the frame shake first drops below zero, after
        // which shake is zeroed.
        if (shake < 0) {
            shake = 0;
            if(isShaking) {
                isShaking = false;
                transform.position = tempPos;
            }

        }
        if (shake > 0)
        {
            if(!isShaking)
            {
                // Recorded only at the start of a shake, so a SetShake during a running shake
                // keeps the original rest position.
                tempPos = transform.position;
                isShaking = true;
            }

            transform.position = transform.position + Random.insideUnitSphere * shakeAmount;
            shake -= Time.deltaTime * decreaseFactor;
            shakeAmount = Mathf.Clamp(shakeAmount, 0, 9999);
        }
        else
            shake = 0;
    }
    
    public void SetShake(CameraShakeProperties shakeProperties) {
        shake = 1f;
        shakeAmount = shakeProperties.shakeAmount;
        decreaseFactor = shakeProperties.decreaseFactor;
    }
}
