/*
 * A singleton that moves its own Rigidbody: every physics step applies a torque that turns its
 * forward axis back toward world right, and AddShake gives it a velocity kick that is weaker the
 * faster the body already moves.
 */
using UnityEngine;

public class CameraShakeController : MonoBehaviour {
    private static CameraShakeController _instance;

    public static CameraShakeController Instance { get { return _instance; } }

    private Rigidbody rig;

    public MenuVisualEffectController menuVisualEffect;

    private void Awake() {
        // Any later instance destroys its whole GameObject, so Instance keeps pointing at the
        // first one.
        if (_instance != null) {
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }

    private void Start() {
        rig = GetComponent<Rigidbody>();
        rig.maxAngularVelocity = 10000;
    }

    private void FixedUpdate() {
        if (Time.timeScale < 1) {
            rig.velocity *= 0.95f;
            rig.angularVelocity *= 0.95f;
        }
        // The torque is the angle in degrees times the cross-product axis, so the pull grows with
        // the misalignment and is zero once forward matches world right.
        float angle = Vector3.Angle(transform.forward, Vector3.right);
        Vector3 axis = Vector3.Cross(transform.forward, Vector3.right);
        rig.AddTorque(axis * angle * 100000 * Time.fixedDeltaTime, ForceMode.Acceleration);
    }

    public void AddShake(Vector3 direction) {
        if (menuVisualEffect.visualObject.activeSelf) {
            return;
        }
        // Together these scale the input by 0.05. The x part is then removed while the length is
        // kept, so the whole kick goes into y and z.
        direction *= 0.01f;

        direction *= 5;
        float magnitude = direction.magnitude;
        direction.x = 0;
        direction = direction.normalized * magnitude;

        float multiple = 1;
        // Above a speed of 0.1 the kick is divided by ten times the speed. For example, at speed
        // 0.5 the multiple is 0.2, so a direction of (0, 2, 0) becomes a velocity change of (0, 2,
        // 0).
        if (rig.velocity.magnitude > 0) {
            if(rig.velocity.magnitude * 10 > 1) {
                multiple = 1/(rig.velocity.magnitude*10);
            }
        }

        rig.AddForce(direction*multiple * 100, ForceMode.VelocityChange);
    }
}
