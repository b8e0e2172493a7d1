using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Punches when unarmed and shoots the held weapon otherwise. An unarmed fighter picks up a loose
/// weapon that it reaches.
/// </summary>
public class CharacterFighting : MonoBehaviour
{
    public delegate void WeaponChange(bool hasWeapon);
    public event WeaponChange OnWeaponChange;

    [SerializeField]
    private CharacterInformation info;
    public float punchDamage = 20f, punchReach = 1.5f, punchForce = 300f, punchCooldown = 0.3f;
    public float pickupReach = 1.5f;
    public float sincePunch;
    private Weapon weapon;
    // When each loose weapon was dropped: one just dropped is not picked up before it is cleared away.
    private static readonly Dictionary<Weapon, float> droppedAt = new Dictionary<Weapon, float>();

    /// <summary>
    /// False again once the held weapon is destroyed.
    /// </summary>
    public bool hasWeapon
    {
        get { return weapon != null; }
    }

    void FixedUpdate()
    {
        sincePunch += Time.deltaTime;

        if (hasWeapon || !info.isAlive || info.freeze)
            return;

        foreach (Weapon loose in FindObjectsOfType<Weapon>())
        {
            float dropped;
            if (droppedAt.TryGetValue(loose, out dropped) && Time.time - dropped < 1f)
                continue;
            if (loose.owner == null && Vector3.Distance(loose.transform.position, info.mainRig.position) < pickupReach)
            {
                PickupWeapon(loose, false);
                return;
            }
        }
    }

    public void Attack()
    {
        if (!info.isAlive || info.freeze)
            return;

        if (hasWeapon)
        {
            weapon.transform.LookAt(info.aimHelper.aimTarget.position);
            weapon.Shoot(info.aimHelper.aimTarget.position);
            return;
        }

        if (sincePunch < punchCooldown)
            return;
        sincePunch = 0;

        // Of the living rivals' parts within reach of the fist on the aim's side, the one nearest
        // the aim takes the punch.
        Vector3 fist = info.holderRig.position;
        Vector3 aim = info.aimHelper.aimTarget.position;
        CharacterPart target = null;
        float nearest = float.MaxValue;
        foreach (Collider col in Physics.OverlapSphere(fist, punchReach))
        {
            CharacterPart part = col.GetComponent<CharacterPart>();
            if (part == null)
                continue;
            CharacterInformation owner = part.GetComponentInParent<CharacterInformation>();
            float fromAim = Vector3.Distance(aim, part.transform.position);
            if (owner != info && owner.isAlive && Vector3.Distance(fist, part.transform.position) <= punchReach && fromAim < nearest
                && Vector3.Dot(part.transform.position - fist, aim - fist) > 0)
            {
                target = part;
                nearest = fromAim;
            }
        }

        if (target != null)
            target.TakeDamage(punchDamage, info, (target.transform.position - fist).normalized * punchForce);
    }

    /// <summary>
    /// A weapon already held is kept unless forcePick, which drops it for the new one.
    /// </summary>
    public void PickupWeapon(Weapon newWeapon, bool forcePick)
    {
        if (hasWeapon)
        {
            if (!forcePick)
                return;
            DropWeapon();
        }

        weapon = newWeapon;
        weapon.owner = info;
        weapon.transform.parent = info.holderRig.transform;
        weapon.transform.localPosition = Vector3.zero;

        if (OnWeaponChange != null)
            OnWeaponChange(true);
    }

    public void DropWeapon()
    {
        if (!hasWeapon)
            return;

        weapon.owner = null;
        weapon.transform.parent = null;
        foreach (Weapon gone in new List<Weapon>(droppedAt.Keys))
        {
            if (gone == null)
                droppedAt.Remove(gone);
        }
        droppedAt[weapon] = Time.time;
        weapon = null;

        if (OnWeaponChange != null)
            OnWeaponChange(false);
    }
}
