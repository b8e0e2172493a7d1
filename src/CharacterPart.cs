using UnityEngine;

/// <summary>
/// One body part, on its Rigidbody. Hits push the part and hurt the fighter; the head takes
/// more and counts a headshot.
/// </summary>
public class CharacterPart : MonoBehaviour
{
    public bool isHead;
    public float headMultiplier = 2f;

    private CharacterInformation info;

    void Awake()
    {
        info = GetComponentInParent<CharacterInformation>();
    }

    public void TakeDamage(float damage, CharacterInformation attacker, Vector3 force)
    {
        GetComponent<Rigidbody>().AddForce(force, ForceMode.Impulse);

        if (isHead)
        {
            if (attacker != null && attacker != info && info.isAlive)
                attacker.headShots++;
            damage *= headMultiplier;
        }

        info.GetComponent<CharacterHealth>().TakeDamage(damage, attacker);
    }
}
