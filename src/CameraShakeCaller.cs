/*
 * On Start, it triggers a short CameraShake by writing its inspector-set duration and amount into
 * CameraShake's shared static fields.
 */
using UnityEngine;

public class CameraShakeCaller : MonoBehaviour {

    public float ProjectileShakeDuration = 0.08f;
    public float ProjectileShakeAmount = 0.1f;

	void Start () {

        CameraShake.shakeDuration = ProjectileShakeDuration;
        CameraShake.shakeAmount = ProjectileShakeAmount;
	}
	
	void Update () {
	
	}
}
