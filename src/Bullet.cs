/*
 * Straight-flying projectile base: SetBullet must run after spawning to set direction, damage and
 * shooter, FixedUpdate holds the velocity, and OnCollisionEnter applies damage or triggers crates
 * before destroying it.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public Vector3 moveDirection;

	public float damage;

	[SerializeField] protected CharacterInformation shooter;

	public ParticleSystem hitpar;

	public float speed = 100f;

	/// <summary>
	/// Looks the Rigidbody up with GetComponent on every access.
	/// </summary>
	public Rigidbody body
	{
		get
		{
			return GetComponent<Rigidbody>();
		}
	}

	public void SetBullet(float damage, CharacterInformation shooter)
	{
		this.shooter = shooter;
		// Flattens motion onto the x = 0 plane. Facing (0.6, 0, 0.8) from (0, 1, 0) gives an aim
		// point (3, 1, 4), zeroed to (0, 1, 4), so the bullet turns to fly along +z.
		transform.position = new Vector3(0f, transform.position.y, transform.position.z);
		Vector3 aimPoint = transform.position + transform.forward * 5f;
		aimPoint.x = 0f;
		transform.LookAt(aimPoint);
		this.damage = damage;
		moveDirection = transform.forward;
		body.velocity = transform.forward * speed;
	}

	protected virtual void FixedUpdate()
	{
		// Reset every physics step, so gravity and contacts never bend the path.
		body.velocity = transform.forward * speed;
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("KillOnTouch"))
		{
			Destroy(gameObject);
			return;
		}
		if (collision.rigidbody && collision.rigidbody.GetComponent<Weapon>() != null)
		{
			// Weapon bodies are passed through: the bullet survives and nothing is hit.
			return;
		}
		if (collision.rigidbody)
		{
			float knockback = 15f;
			Rigidbody rigidbody = collision.rigidbody;
			CharacterPart part = rigidbody.GetComponent<CharacterPart>();
			BombCrate crate = rigidbody.GetComponent<BombCrate>();
			if (part != null)
			{
				// Knockback is 1500 times the launch direction, taken from moveDirection rather
				// than the current rotation.
				Vector3 force = knockback * moveDirection * 100f;
				part.TakeDamage(damage, shooter, force);
			}
			else if (crate != null)
			{
				crate.Blow(shooter);
			}
			else if (hitpar != null)
			{
				// Detached before the bullet is destroyed below so the effect can finish, then
				// removed after 1.1 seconds.
				hitpar.transform.parent = null;
				hitpar.Play();
				Destroy(hitpar.gameObject, 1.1f);
			}
		}
		else if (hitpar != null)
		{
			hitpar.transform.parent = null;
			hitpar.Play();
			Destroy(hitpar.gameObject, 1.1f);
		}
		// Reached for every contact except KillOnTouch, which returns early, and weapons.
		Destroy(gameObject);
	}
}
