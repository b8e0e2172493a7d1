using UnityEngine;

/// <summary>
/// Runs along z (-1 is right), jumps and sits by setting the main rig's velocity.
/// </summary>
public class CharacterMovement : MonoBehaviour
{
    [SerializeField]
    private CharacterInformation info;
    [SerializeField]
    private CharacterRotation rotation;
    public float runSpeed = 6f, jumpSpeed = 10f, sitSpeed = 10f;

    public void Move(float direction)
    {
        if (info.freeze || !info.isAlive)
            return;

        Vector3 velocity = info.mainRig.velocity;
        velocity.z = direction * runSpeed;
        info.mainRig.velocity = velocity;
        rotation.lookingRight = direction < 0;
    }

    /// <summary>
    /// offWall pushes away from the wall that was touched; high jumps half as high again.
    /// </summary>
    public void Jump(bool offWall, bool high)
    {
        if (info.freeze || !info.isAlive)
            return;

        Vector3 velocity = info.mainRig.velocity;
        velocity.y = jumpSpeed * (high ? 1.5f : 1f);
        if (offWall)
            velocity.z = info.wallNormal.z * runSpeed;
        info.mainRig.velocity = velocity;
    }

    public void Sit()
    {
        if (info.freeze || !info.isAlive)
            return;

        Vector3 velocity = info.mainRig.velocity;
        velocity.y = -sitSpeed;
        info.mainRig.velocity = velocity;
    }
}
