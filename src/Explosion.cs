using System;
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
		// While spam is set, this explodes every physics step until stopAfter runs out. Each step
		// deals fresh force and damage.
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
		base.transform.parent = null;
		UnityEngine.Object.Destroy(base.gameObject, 5f);
		particle.Play();
        Collider[] array = Physics.OverlapSphere(base.transform.position, radius);
        foreach (Collider obj in array)
		{
			Rigidbody component = obj.gameObject.GetComponent<Rigidbody>();
			if (component != null)
			{
				// Lighter bodies get a smaller share: mass 100 gets 0.2 of the force, and 500 or
				// more gets all of it.
				float num = Mathf.Clamp(component.mass / 500f, 0.01f, 1f);
				component.AddExplosionForce(force * num, base.transform.position, radius, 1f, ForceMode.Impulse);
			}
			CharacterPart component2 = obj.gameObject.GetComponent<CharacterPart>();
			if ((bool)component2 && damage > 0f)
			{
				// Linear falloff to the part's centre: radius 6 at distance 3 gives 0.5, so 80
				// becomes 40. A part whose centre lies beyond the radius takes none.
				float num2 = Mathf.Clamp((radius - Vector3.Distance(base.transform.position, component2.transform.position)) / radius, 0f, 1f);
				float damage = this.damage * num2;
				component2.TakeDamage(damage, damager, Vector3.zero);
			}
			BombCrate component3 = obj.gameObject.GetComponent<BombCrate>();
			if (component3 != null)
			{
				// Chain detonation.
				component3.Blow(damager);
			}
		}
		CameraShakeController.Instance.AddShake(Vector3.up * screenShakeForce);
	}
}
