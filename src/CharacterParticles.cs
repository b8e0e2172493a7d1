/*
 * Moves the fighter's freeze particle effect to the given point and plays it there.
 */
using UnityEngine;

public class CharacterParticles : MonoBehaviour
{
    public ParticleSystem freezeEffect;

    public void PlayFreezeEffect(Vector3 position)
    {
        freezeEffect.transform.position = position;
        freezeEffect.Play();
    }
}
