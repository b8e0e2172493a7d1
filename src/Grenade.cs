/*
 * A lobbed projectile moved only by physics that explodes on a character, on KillOnTouch removal
 * is destroyed without blowing up, and otherwise explodes on static geometry once its bounces are
 * used up.
 */
using UnityEngine;

public class Grenade : Bullet
{
	[SerializeField] private int bounceCount;

	[SerializeField] private Explosion explode;

	/// <summary>
	/// Empty so gravity and bounces govern flight after SetBullet's initial velocity.
	/// </summary>
	protected override void FixedUpdate()
	{
	}

	protected override void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("KillOnTouch"))
		{
			Destroy(gameObject);
			return;
		}
		// Every contact costs a bounce, including crates and loose props, but only a hit without a
		// rigidbody can trigger the zero-count explosion; bounceCount 2 explodes on the second
		// wall hit.
		bounceCount--;
		if (collision.rigidbody)
		{
			Rigidbody rigidbody = collision.rigidbody;
			CharacterPart part = rigidbody.GetComponent<CharacterPart>();
			BombCrate crate = rigidbody.GetComponent<BombCrate>();
			if (part != null)
			{
				Boom();
			}
			else if (crate != null)
			{
				crate.Blow(shooter);
			}
		}
		else if (bounceCount <= 0)
		{
			Boom();
		}
	}

	private void Boom()
	{
		explode.SetDamager(shooter, damage);
		// Detached so destroying the grenade does not take the explosion with it.
		explode.transform.parent = null;
		explode.Explode();
		Destroy(explode.gameObject, 4f);
		Destroy(gameObject);
	}
}
