/*
 * Between PlayRunAnimation and StopRunAnimation, each physics step adds time, and every
 * stepInterval seconds the next leg gets an upward kick.
 */
using UnityEngine;

/// <summary>
/// Running animation: while it plays, the legs step in turn.
/// </summary>
public class CharacterStep : MonoBehaviour
{
    public Rigidbody[] legs;
    public float stepInterval = 0.25f, stepForce = 5f;
    public bool running;
    private float sinceStep;
    private int leg;

    public void PlayRunAnimation()
    {
        running = true;
    }

    public void StopRunAnimation()
    {
        running = false;
    }

    void FixedUpdate()
    {
        if (!running || legs.Length == 0)
            return;

        sinceStep += Time.deltaTime;
        if (sinceStep >= stepInterval)
        {
            sinceStep = 0;
            // Cycles through the legs: with two legs and leg starting at 0, the kicks go to leg 1,
            // then 0, then 1.
            leg = (leg + 1) % legs.Length;
            legs[leg].AddForce(Vector3.up * stepForce, ForceMode.Impulse);
        }
    }
}
