/*
 * Jitters a transform's local position around the spot captured when the component is enabled,
 * while the static shakeDuration is positive, and fades the static shakeAmount toward zero each
 * frame. Because both fields are static, any script starts a shake by writing them, and all
 * instances share them.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
    public Transform camTransform;

    // How long the object should shake for.
    
    public static float shakeDuration;
    public static float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent<Transform>();
        }
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        if (shakeAmount > 0)
        {
            // With decreaseFactor 1 and shakeAmount 0.7, the amount reaches zero after about 0.7
            // seconds; the else branch then zeroes both statics and snaps the transform back.
            shakeAmount -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeAmount = 0.0f;
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
        }
    }
}
