/*
 * A bullet that ricochets at constant speed, losing one bounce per contact, and is destroyed when
 * the count runs out or it hits a character.
 */
using UnityEngine;

public class BounceBullet : Bullet
{
	[SerializeField] private int bounceCount;

	/// <summary>
	/// Left empty so the base class stops forcing velocity along transform.forward, letting
	/// collisions change the direction.
	/// </summary>
	protected override void FixedUpdate()
	{
	}

	private void LateUpdate()
	{
		Vector3 velocity = body.velocity;
		// Keeps the bounced direction but restores the magnitude to speed, so bounces never slow
		// it.
		velocity = velocity.normalized * speed;
		body.velocity = velocity;
	}

	protected override void OnCollisionEnter(Collision collision)
	{
		// Decremented before any hit test: with bounceCount 3, the third contact destroys it
		// without dealing damage.
		bounceCount--;
		if (bounceCount <= 0)
		{
			Destroy(gameObject);
		}
		else if (collision.rigidbody)
		{
			Rigidbody rigidbody = collision.rigidbody;
			CharacterPart part = rigidbody.GetComponent<CharacterPart>();
			BombCrate crate = rigidbody.GetComponent<BombCrate>();
			if (part != null)
			{
				float knockback = 15f;
				Vector3 force = knockback * transform.forward * 100f;
				part.TakeDamage(damage, shooter, force);
				Destroy(gameObject);
			}
			else if (crate != null)
			{
				// The bullet is not destroyed here and keeps bouncing.
				crate.Blow(shooter);
			}
		}
	}
}
