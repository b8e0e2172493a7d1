/*
 * Makes a crate a one-shot bomb: Start sets up its child Explosion, and Blow, called by
 * projectiles or other blasts, detonates it with the shooter credited.
 */
using UnityEngine;

public class BombCrate : MonoBehaviour
{
    Explosion explode;
    public float damage;
    private void Start() 
    {
        damage = 80;
        explode = GetComponentInChildren<Explosion>();
        explode.radius = 6;
        explode.damage = damage;

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem particle in particles)
        {
            particle.playbackSpeed = 0.5f;
        }
    }

    public void Blow(CharacterInformation shooter)
    {
        // Turning the collider off first keeps this crate out of the blast's OverlapSphere, so the
        // explosion never calls Blow on it again.
        GetComponent<Collider>().enabled = false;
        explode.SetDamager(shooter, damage);
        // Unparented so destroying the crate below does not also destroy the explosion.
        explode.transform.parent = null;
        explode.Explode();

        Destroy(explode.gameObject, 4);
        Destroy(gameObject);
    }
}
