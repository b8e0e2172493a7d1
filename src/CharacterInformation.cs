using UnityEngine;

/// <summary>
/// State of one fighter, on the root of the fighter prefab. The contact and jump timers count up
/// every physics step; touching the ground or a wall resets them.
/// </summary>
public class CharacterInformation : MonoBehaviour
{
    public bool isAlive;
    public bool freeze;
    public bool isDemo;
    public Rigidbody mainRig;
    public Rigidbody holderRig;
    public AimHelper aimHelper;
    public TweenPosition tweener;
    public Color color = Color.white;

    [Header("Contacts")]
    public Vector3 wallNormal;
    public bool isGrounded;
    public float sinceGrounded, sinceWall, sinceJumped;
    public int jumpTick;
    // Static colliders (no Rigidbody) this close to the main rig count as ground below it or a
    // wall beside it.
    public float contactDistance = 1.1f;

    [Header("Score")]
    public int kills;
    public int headShots;
    public int waves;

    public float immortalTime;

    void FixedUpdate()
    {
        sinceGrounded += Time.deltaTime;
        sinceWall += Time.deltaTime;
        sinceJumped += Time.deltaTime;
        immortalTime -= Time.deltaTime;

        isGrounded = false;
        foreach (Collider col in Physics.OverlapSphere(mainRig.position, contactDistance))
        {
            if (col.GetComponent<Rigidbody>() != null)
                continue;
            Vector3 offset = mainRig.position - col.ClosestPoint(mainRig.position);
            if (offset.y >= Mathf.Abs(offset.z))
            {
                isGrounded = true;
                sinceGrounded = 0;
            }
            else
            {
                sinceWall = 0;
                wallNormal = new Vector3(0, 0, Mathf.Sign(offset.z));
            }
        }
    }

    public void SetColor(Color color)
    {
        this.color = color;
    }

    /// <summary>
    /// A frozen fighter neither moves, fights nor thinks. With stopBody its rig also stops dead.
    /// </summary>
    public void Freeze(bool stopBody)
    {
        freeze = true;
        if (stopBody)
        {
            foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
            {
                body.velocity = Vector3.zero;
                body.angularVelocity = Vector3.zero;
            }
        }
    }

    public void DeFreeze()
    {
        freeze = false;
    }

    public void Heal()
    {
        CharacterHealth health = GetComponent<CharacterHealth>();
        health.SetMaxHealth(health.maxHealth);
    }

    public void Immortal(float seconds)
    {
        immortalTime = seconds;
    }
}
