/*
 * Runs a physics-driven gun held by a CharacterInformation owner. Update tracks the time since the
 * last shot against shootCooldown, FixedUpdate adds torque to the rigidbody toward the aim side,
 * and Shoot spends ammo and dispatches to a routine for the attack type. The routines spawn Bullet
 * or Grenade instances at the muzzle and push the weapon and the owner's rigs back as recoil. Once
 * ammo runs out, the owner drops the weapon and it is destroyed a second later. Level lives in
 * PlayerPrefs under PrefKey, and MaxAmmo grows with it.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public int id;
    public string itemName;
    public int priceCoin;
    public float priceInapp;
    public int baseAmmo;
    public int priceUpgrade, upgradeAmmo;
    [SerializeField]
    private Weapon_Attack_Type attackType;

    public string sprName, sku; //Atlas sprite name, Sku Google Play
    public float damage, shootCooldown, recoilForce;
    private float sinceShoot;
    private bool canShoot;
    public Transform muzzleTransform;
    public Bullet bulletPrefab;
    public Grenade grenadePrefab;
    public CharacterInformation owner;
    private int currentAmmo;

    #region Attack types Additional
    [Header("For multiple shot")]
    [SerializeField]
    private int multipleShotCount;
    [Header("For burst shot")]
    [SerializeField]
    private int burstShotCount;
    #endregion

    private ParticleSystem muzzleFlash;
    private AudioSource source;
    public AudioClip shootSound;

    public Collider[] cols;
    #region Props
    public bool CanBuyWithCoin
    {
        get
        {
            return priceCoin > 0;
        }
    }

    public bool CanBuyWithInapp
    {
        get
        {
            return priceInapp > 0;
        }
    }

    /// <summary>
    /// For example, id 3 gives "Weapon3". The same key stores Level and is used by the shop's
    /// ownership check.
    /// </summary>
    public string PrefKey
    {
        get
        {
            return "Weapon" + id;
        }
    }

    /// <summary>
    /// Level is read from PlayerPrefs on every access and defaults to 0. The setter clamps to 0–9,
    /// so setting 12 stores 9.
    /// </summary>
    public int Level
    {
        get
        {
            return PlayerPrefs.GetInt(PrefKey, 0);
        }
        set
        {
            value = Mathf.Clamp(value, 0, 9);
            PlayerPrefs.SetInt(PrefKey, value);
        }
    }

    public int MaxAmmo
    {
        // For example, baseAmmo 30, upgradeAmmo 5 and Level 2 give 40.
        get { return baseAmmo + (Level * upgradeAmmo); }
    }

    /// <summary>
    /// Rigidbody component.
    /// </summary>
    public Rigidbody body
    {
        get
        {
            // Each access calls GetComponent; the result is not cached.
            return GetComponent<Rigidbody>();
        }
    }
    #endregion

    #region Awake
    void Awake()
    {
        // The source is added at runtime with playOnAwake off, so it sounds only through
        // PlayOneShot in Shoot.
        source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = false;
        cols = GetComponentsInChildren<Collider>();

        Renderer renderer = GetComponentInChildren<Renderer>();
        if (renderer != null)
        {
            renderer.sortingLayerName = "Top";
            renderer.sortingOrder = 100;
        }
    }
    #endregion

    #region FSM
    void Start()
    {
        body.maxAngularVelocity = 15;
        // Ammo is filled once at Start, so a later level change does not refill an instance that
        // already exists.
        currentAmmo = MaxAmmo;
        // A child ParticleSystem is expected; Shoot calls muzzleFlash.Play without a null check.
        muzzleFlash = GetComponentInChildren<ParticleSystem>();
        muzzleFlash.useAutoRandomSeed = true;
    }

    void Update()
    {
        sinceShoot += Time.deltaTime;
        // Shooting is allowed only once strictly more than shootCooldown seconds have passed since
        // the last shot.
        canShoot = sinceShoot > shootCooldown;
    }

    void FixedUpdate()
    {
        if (owner != null)
        {
            // Mathf.Sign returns 1 for zero, so an aim target at local z 0 gives direction -1. The
            // torque is the angle in degrees times the cross-product axis, which turns
            // transform.up toward targetNormal.
            float direction = -Mathf.Sign(owner.aimHelper.aimTarget.localPosition.z);
            Vector3 targetNormal = Vector3.Cross(transform.right * direction, -Vector3.right);
            float angle = Vector3.Angle(transform.up, targetNormal);
            Vector3 axis = Vector3.Cross(transform.up, targetNormal);
            body.AddTorque(angle * axis * 500, ForceMode.Acceleration);
        }
    }
    #endregion

    public bool Shoot(Vector3 target)
    {
        // While on cooldown or out of ammo, it returns false and changes nothing.
        if (canShoot && currentAmmo > 0)
        {
            if (PersistenData.Sound)
            {
                source.PlayOneShot(shootSound);
            }
            muzzleFlash.Play();

            switch (attackType)
            {
                case Weapon_Attack_Type.Single:
                    currentAmmo--;
                    SingleShoot();
                    break;
                case Weapon_Attack_Type.Multiple:
                    currentAmmo--;
                    MultipleShoot(multipleShotCount);
                    break;
                case Weapon_Attack_Type.Burst:
                    // A burst takes all of its count at once and can drive ammo below zero. For
                    // example, 2 ammo and a burst of 3 leave -1, yet all 3 bullets fire.
                    currentAmmo -= burstShotCount;
                    BurstShoot(burstShotCount);
                    break;
                case Weapon_Attack_Type.Grenade:
                    currentAmmo--;
                    GrenadeShoot();
                    break;
                case Weapon_Attack_Type.Bounce:
                    currentAmmo--;
                    BounceShoot();
                    break;
                default:
                    Debug.LogWarning("Why here?");
                    break;
            }

            sinceShoot = 0;

            // The one-second delay in DropAndDestroy is longer than a burst under 20 shots takes
            // at 0.05 s spacing.
            if (currentAmmo <= 0)
            {
                DropAndDestroy();
            }
            return true;
        }
        return false;
    }

    #region Attack Types
    void SingleShoot()
    {
        Bullet magicBullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
        magicBullet.SetBullet(damage, owner);
        RecoilForce();
    }

    void MultipleShoot(int count)
    {
        RecoilForce();
        for (int i = 0; i < count; i++)
        {
            Bullet magicBullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
            magicBullet.SetBullet(damage, owner);
            // The spread uses integer division. A count of 5 gives angles of -20, -10, 0, 10 and
            // 20 degrees, while a count of 4 gives -20, -10, 0 and 10.
            magicBullet.transform.Rotate(new Vector3((i - count / 2) * 10, 0, 0));
        }
        // This adds a second impulse, 20 times recoilForce, to the owner's main rig on top of
        // RecoilForce.
        owner.mainRig.AddForce(-muzzleTransform.forward * recoilForce * 20, ForceMode.Impulse);
    }

    void BurstShoot(int count)
    {
        StartCoroutine(coroBurstShot(count));
    }

    System.Collections.IEnumerator coroBurstShot(int count)
    {
        RecoilForce();
        for (int i = 0; i < count; i++)
        {
            // Each burst bullet also kicks the weapon back by 30, with 0.05 s between bullets.
            body.AddForce(-muzzleTransform.forward * 30, ForceMode.Impulse);
            Bullet magicBullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
            magicBullet.SetBullet(damage, owner);
            yield return new WaitForSeconds(0.05f);
        }
    }

    void GrenadeShoot()
    {
        Grenade grenade = Instantiate(grenadePrefab, muzzleTransform.position, muzzleTransform.rotation);
        grenade.SetBullet(damage, owner);
        RecoilForce();
        grenade.body.useGravity = true;
        // The grenade is launched with an impulse of 15 along its own forward axis, with gravity
        // enabled.
        grenade.body.AddForce(grenade.transform.forward * 15, ForceMode.Impulse);
    }

    void BounceShoot()
    {
        Bullet magicBullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
        magicBullet.SetBullet(damage, owner);
        RecoilForce();
    }

    void RecoilForce()
    {
        // The weapon gets a fixed backward impulse of 20, and the owner's holder rig gets
        // recoilForce. Owner must be set before shooting, because these routines dereference it.
        body.AddForce(-muzzleTransform.forward * 20, ForceMode.Impulse);
        owner.holderRig.AddForce(-muzzleTransform.forward * recoilForce, ForceMode.Impulse);
    }
    void DropAndDestroy()
    {
        // The owner must carry a CharacterFighting component.
        owner.GetComponent<CharacterFighting>().DropWeapon();
        Destroy(gameObject, 1);
    }
    #endregion

    void OnDrawGizmos()
    {
        // Marks the weapon's position in the Scene view with a red wire sphere of radius 0.1.
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, 0.1f);
    }
}
