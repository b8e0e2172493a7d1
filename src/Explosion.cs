/*
 * Blast that plays sound and particles, pushes rigidbodies, damages character parts and
 * chain-detonates crates inside its radius. Callers set damage and credit through SetDamager
 * before Explode, and with spam set it repeats every physics step until stopAfter runs out.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
	public float radius;

	public float force;

	public float damage;

	public float screenShakeForce;

	[SerializeField] private ParticleSystem particle;

	public AudioSource source;

	private CharacterInformation damager;

	public bool spam;

	public float stopAfter;

	public void SetDamager(CharacterInformation info, float damage)
	{
		damager = info;
		this.damage = damage;
	}

	private void FixedUpdate()
	{
		// Time.deltaTime inside FixedUpdate is the fixed step, so stopAfter counts down in
		// seconds.
		stopAfter -= Time.deltaTime;
		if (spam && stopAfter > 0f)
		{
			Explode();
		}
	}

	public void Explode()
	{
		if (PersistenData.Sound)
		{
			source.Play();
		}
		// Detaches and schedules its own removal after five seconds, independent of the owner's
		// Destroy.
		transform.parent = null;
		Destroy(gameObject, 5f);
		particle.Play();
		foreach (Collider hit in Physics.OverlapSphere(transform.position, radius))
		{
			Rigidbody body = hit.gameObject.GetComponent<Rigidbody>();
			if (body != null)
			{
				// Impulse scales with mass, capped at mass 500: mass 50 gives 0.1 of force, mass
				// 1000 gives the full force, and tiny bodies still get 0.01.
				float massShare = Mathf.Clamp(body.mass / 500f, 0.01f, 1f);
				body.AddExplosionForce(force * massShare, transform.position, radius, 1f, ForceMode.Impulse);
			}
			CharacterPart part = hit.gameObject.GetComponent<CharacterPart>();
			// Zero damage skips the damage step, so a pure push blast hurts nobody.
			if (part && damage > 0f)
			{
				// Linear falloff to the part's centre: radius 6 at distance 3 gives 0.5, so 80
				// becomes 40. A part whose centre lies beyond the radius takes none.
				float falloff = Mathf.Clamp((radius - Vector3.Distance(transform.position, part.transform.position)) / radius, 0f, 1f);
				part.TakeDamage(damage * falloff, damager, Vector3.zero);
			}
			BombCrate crate = hit.gameObject.GetComponent<BombCrate>();
			if (crate != null)
			{
				// Nearby crates pass on the same damager, so chain reactions credit the original
				// shooter.
				crate.Blow(damager);
			}
		}
		// One shake per Explode call, so a spamming explosion shakes every step.
		CameraShakeController.Instance.AddShake(Vector3.up * screenShakeForce);
	}
}
