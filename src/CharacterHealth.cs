/*
 * Keeps one fighter's health, scales and clamps each hit, mirrors health on the bar sprite and
 * raises events for damage and death. Respawn clears the flags, refills health and freezes the
 * fighter without stopping its rig. A fatal hit marks the fighter dead, credits a kill, drops the
 * held weapon and only then raises the death event.
 */
using UnityEngine;

/// <summary>
/// Health of one fighter. The attacker of the killing blow gets the kill.
/// </summary>
public class CharacterHealth : MonoBehaviour
{
    public delegate void StickmanDie(CharacterInformation caller, CharacterInformation attacker);
    public delegate void StickmanTakeDamage(CharacterInformation attacker, float damage);

    public event StickmanDie OnStickmanDie;
    public event StickmanTakeDamage OnStickmanTakeDamage;

    public float maxHealth = 100f;
    public float damageReduceMultiplier = 1f;
    public UISprite sprHealthBar;
    // Set once the match is decided, so that no later hit changes the result.
    public bool EndingGame;

    [SerializeField]
    private CharacterInformation info;
    private float health;

    public void SetMaxHealth(float value)
    {
        maxHealth = value;
        health = value;
        ShowHealth();
    }

    public void Respawn()
    {
        EndingGame = false;
        info.isAlive = true;
        // Passing the current maxHealth refills health to full.
        SetMaxHealth(maxHealth);
        // Frozen until the countdown ends.
        info.Freeze(false);
    }

    public void TakeDamage(float damage, CharacterInformation attacker)
    {
        // Ignored hits return before any event is raised.
        if (!info.isAlive || info.immortalTime > 0 || EndingGame)
            return;

        damage *= damageReduceMultiplier;
        // The clamp keeps health in 0..maxHealth: with 30 left, a hit of 50 leaves 0, not -20.
        health = Mathf.Clamp(health - damage, 0, maxHealth);
        ShowHealth();

        // Listeners get the scaled damage, not the health actually lost: 50 is reported above
        // though only 30 went.
        if (OnStickmanTakeDamage != null)
            OnStickmanTakeDamage(attacker, damage);

        if (health <= 0)
        {
            info.isAlive = false;
            // A death with no attacker, or a self-inflicted one, adds no kill.
            if (attacker != null && attacker != info)
                attacker.kills++;
            GetComponent<CharacterFighting>().DropWeapon();

            if (OnStickmanDie != null)
                OnStickmanDie(info, attacker);
        }
    }

    void ShowHealth()
    {
        if (sprHealthBar != null)
            sprHealthBar.fillAmount = health / maxHealth;
    }
}
