using UnityEngine;

/// <summary>
/// Holds where the fighter aims: aimTarget is the point aimed at, aimPosition the shoulder it is
/// aimed from.
/// </summary>
public class AimHelper : MonoBehaviour
{
    public Transform aimTarget;
    public Transform aimPosition;
    public float joystickDistance = 5f;

    public void TargetAim(Vector3 worldPoint)
    {
        aimTarget.position = worldPoint;
    }

    /// <summary>
    /// Stick right aims toward lower z, stick up aims up.
    /// </summary>
    public void JoystickAim(Vector2 direction)
    {
        aimTarget.position = aimPosition.position + new Vector3(0, direction.y, -direction.x) * joystickDistance;
    }
}
