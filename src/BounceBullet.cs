using UnityEngine;

public class BounceBullet : Bullet
{
	[SerializeField] private int bounceCount;

	/// <summary>
	/// Left empty so the base class does not force velocity along forward every step, which would
	/// undo each bounce.
	/// </summary>
	protected override void FixedUpdate()
	{
	}

	private void LateUpdate()
	{
		// Bounces keep their new direction but are held at constant speed.
		Vector3 velocity = body.velocity;
		velocity = velocity.normalized * speed;
		body.velocity = velocity;
	}

	protected override void OnCollisionEnter(Collision collision)
	{
		// Every contact uses up a bounce. The last one destroys the bullet before any damage or
		// crate check.
		bounceCount--;
		if (bounceCount <= 0)
		{
			Destroy(gameObject);
		}
		else if (collision.rigidbody)
		{
			Rigidbody rigidbody = collision.rigidbody;
			CharacterPart component = rigidbody.GetComponent<CharacterPart>();
			BombCrate component2 = rigidbody.GetComponent<BombCrate>();
			if (component != null)
			{
				int num = 15;
				Vector3 force = (float)num * transform.forward * 100f;
				component.TakeDamage(damage, shooter, force);
				Destroy(gameObject);
			}
			else if (component2 != null)
			{
				component2.Blow(shooter);
			}
		}
	}
}
