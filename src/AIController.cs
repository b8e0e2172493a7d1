using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Running total of damage one attacker has dealt to this fighter. GetMostDamageEnemy clears it
/// every check window.
/// </summary>
[System.Serializable]
public class DamageInfomation {
    public CharacterInformation attacker;
    public float totalDamage;

    public DamageInfomation(CharacterInformation attacker) {
        this.attacker = attacker;
        totalDamage = 0;
    }

    public void Reset() {
        totalDamage = 0;
    }
}

/// <summary>
/// RegisterEnemies must run before the start delay ends, because target search walks the registered
/// list.
/// </summary>
public class AIController : MonoBehaviour {
    [SerializeField] private CharacterInformation info;
    [SerializeField] private AimHelper aimHelper;
    [SerializeField] private CharacterFighting fighting;
    [SerializeField] private CharacterHealth health;
    [SerializeField] private CharacterRotation rotation;
    [SerializeField] private CharacterMovement movement;
    [SerializeField] private CharacterStep step;
    [Header("AI Proccessing")]
    private CharacterInformation[] listEnemy;
    private AIController[] otherAIs;
    [SerializeField] private float punchRange;
    [SerializeField] private float gunRange;
    [SerializeField] private float sinceCheckDamage;
    private float rangeDelta;
    private bool canAttack;
    [SerializeField] private DamageInfomation[] damageInfos;
    private float startDelay = 2;
    private CharacterInformation targetEnemy;
    private Weapon targetWeapon;
    private Transform specialTarget;

    private float delayCheck = 3;
    /// <summary>
    /// Spacing distance to keep: gunRange when armed, punchRange otherwise.
    /// </summary>
    private float playingRange {get {return fighting.hasWeapon ? gunRange : punchRange;}}

    private void Awake() {
        health.OnStickmanTakeDamage += OnStickmanTakeDamage;
    }

    private void Update() {
        // Freeze is checked first, so a frozen fighter's start delay does not count down.
        if (info.freeze)
            return;
        if(startDelay > 0) {
            startDelay -= Time.deltaTime;
            return;
        }
        if (info.isAlive) {
            if (!fighting.hasWeapon) {
                targetWeapon = GetTargetWeapon();
            }
            if (targetEnemy == null || !targetEnemy.isAlive) {
                targetEnemy = GetRandomTargetEnemy();
            }
            delayCheck -= Time.deltaTime;
            // The first check comes after 3 seconds and the rest every 2 seconds. Each check
            // clears the damage totals and turns on the attacker who dealt the most. Demo
            // fighters skip it.
            if(delayCheck <= 0) {
                delayCheck = 2;
                if(!info.isDemo) {
                    CharacterInformation attacker = GetMostDamageEnemy();
                    if (attacker != null)
                        targetEnemy = attacker;
                }
            }
            if (targetEnemy == null || !targetEnemy.isAlive) {
                step.StopRunAnimation();
                return;
            }
            // Each frame there is a 3 in 1000 chance to jump, and a jump is always tried while a
            // wall normal is set.
            if (Random.Range(0, 1000) < 3 || info.wallNormal != Vector3.zero) {
                AIJump();
            }
            if(info.isDemo && Random.Range(0, 1000) < 6) {
                AIJump();
            }
            // Movement priority: special target, then a loose weapon when unarmed, then spacing
            // with the enemy.
            if (specialTarget != null) {

            }
            else if (!fighting.hasWeapon && targetWeapon != null) {
                ToTargetWeapon();
                // A weapon higher than the rig and within punchRange on z is reached by jumping.
                if(targetWeapon.transform.position.y > info.mainRig.position.y) {
                    if(Mathf.Abs(targetWeapon.transform.position.z - info.mainRig.position.z) < punchRange) {
                        AIJump();
                    }
                }
            }
              else if (targetEnemy != null) {
                KeepRangeWithStickman();
            }
            if (targetEnemy != null) {
                AimTargetStickman(targetEnemy.mainRig.position);
                // Armed fighters shoot when KeepRangeWithStickman left them standing inside the
                // band. Any fighter attacks whenever within punchRange, even while moving.
                if (fighting.hasWeapon && canAttack) {
                    AttackTargetStickman();
                }
                else if (Vector3.Distance(info.mainRig.position, targetEnemy.mainRig.position) < punchRange) {
                    AttackTargetStickman();
                }
            }
        }
    }

    private void OnDestroy() {
        if (health != null)
            health.OnStickmanTakeDamage -= OnStickmanTakeDamage;
    }

    private void OnStickmanTakeDamage(CharacterInformation attacker, float damage) {
        if (attacker == null)
            return;
        // Only registered attackers are tallied; other attackers' damage is dropped.
        foreach (DamageInfomation di in damageInfos) {
            if (di.attacker == attacker) {
                di.totalDamage += damage;
                break;
            }
        }
    }

    public void ResetDelay() {
        startDelay = 2;
    }

    /// <summary>
    /// you must call this method to register enemies, include AI controlled-stickman
    /// </summary> 
    public void RegisterEnemies(CharacterInformation[] inputList) {
        listEnemy = inputList;

        // Rebuilt on every registration, one entry per enemy, with all totals at zero.
        damageInfos = new DamageInfomation[listEnemy.Length];
        for (int i = 0; i < listEnemy.Length; i++) {
            damageInfos[i] = new DamageInfomation(listEnemy[i]);
        }

        // Each fighter gets its own band width of 20–50% around playingRange.
        rangeDelta = Random.Range(0.2f, 0.5f);
    }

    /// <summary>
    /// this function help you find the enemy with most damage to you since the last check
    /// </summary>
    private CharacterInformation GetMostDamageEnemy() {
        // Strict comparison from 0 gives null when nobody dealt positive damage, and the first
        // attacker wins a tie. The own entry is skipped and never reset.
        float maxDamage = 0;
        CharacterInformation enemy = null;

        foreach (DamageInfomation di in damageInfos) {
            if (di.attacker == info)
                continue;
            if (di.totalDamage > maxDamage) {
                maxDamage = di.totalDamage;
                enemy = di.attacker;
            }
            di.Reset();
        }

        sinceCheckDamage = 0;
        return enemy;
    }

    /// <summary>
    /// this function picks a random living enemy, include AI controlled-stickman
    /// </summary> 
    private CharacterInformation GetRandomTargetEnemy() {
        // Excludes this fighter and dead ones. Returns null when nobody is left.
        List<CharacterInformation> availableList = new List<CharacterInformation>();
        foreach (CharacterInformation ene in listEnemy) {
            if (ene != info && ene.isAlive) {
                availableList.Add(ene);
            }
        }
        if (availableList.Count == 0)
            return null;
        return availableList[Random.Range(0, availableList.Count)];
    }

    /// <summary>
    /// this function help you find the nearest un-used weapon on map
    /// </summary> 
    private Weapon GetTargetWeapon() {
        // Skips owned weapons and weapons at y <= -6.5. Anything 1000 or more away is never
        // chosen.
        float minDistance = 1000;
        Weapon closestWeapon = null;
        Weapon[] weapons = FindObjectsOfType<Weapon>();
        foreach (Weapon w in weapons) {
            if (w.owner != null)
                continue;
            if (w.transform.position.y <= -6.5f)
                continue;
            float distance = Vector3.Distance(info.mainRig.position, w.transform.position);
            if (distance < minDistance) {
                closestWeapon = w;
                minDistance = distance;
            }
        }
        return closestWeapon;
    }

    /// <summary>
    /// this function use to keep some space between stickmen: it moves closer or away to stay around the playing range
    /// </summary> 
    private void KeepRangeWithStickman() {
        if (targetEnemy != null) {
            // Distance is measured along z only.
            float distance = Mathf.Abs(targetEnemy.mainRig.position.z - info.mainRig.position.z);
            float multiple = 0;
            float fightingMutiple = 1; //how fast stickman attack each time, so he can fight from far away/seem to shy
            if(!fighting.hasWeapon) {
                if(fighting.sincePunch < 0.5f) {
                    fightingMutiple = 2;
                } else {
                    fightingMutiple = 1;
                }
            }
            // Example: punchRange 2, rangeDelta 0.3, unarmed and punched within 0.5 s (multiple
            // 2). The fighter backs off below 2.8, closes in above 5.2, and stands between.
            if (distance < playingRange * (1 - rangeDelta) * fightingMutiple)
                multiple = -1;
            else if (distance > playingRange * (1 + rangeDelta) * fightingMutiple)
                multiple = 1;
                 
            // Mathf.Sign(0) is 1. The multiple then makes this +1 toward the enemy, -1 away, or 0
            // to hold.
            float hDirection = Mathf.Sign(targetEnemy.mainRig.position.z - info.mainRig.position.z);
            hDirection *= multiple;
            if (hDirection != 0) {
                step.PlayRunAnimation();
                movement.Move(hDirection);

                CheckWallToJump(hDirection);

                canAttack = false;
            }
            else {
                step.StopRunAnimation();

                canAttack = true;
            }
        }
    }

    /// <summary>
    /// this function move stickman direct to target weapon
    /// </summary> 
    private void ToTargetWeapon() {
        // Mathf.Sign never returns 0, so the fighter keeps running until it is armed.
        float direction = Mathf.Sign(targetWeapon.transform.position.z - info.mainRig.transform.position.z);
        step.PlayRunAnimation();
        movement.Move(direction);

        CheckWallToJump(direction);
    }

    /// <summary>
    /// this function control stickman aiming to target point
    /// </summary> 
    private void AimTargetStickman(Vector3 target) {
        aimHelper.TargetAim(targetEnemy.mainRig.transform.position);
    }

    /// <summary>
    /// this function attack targetted enemy
    /// </summary> 
    private void AttackTargetStickman() {
        //jump randomly when fighting
        if(Random.Range(0, 1000) < 3) {
            AIJump();
        }
        fighting.Attack();
    }

    private void CheckWallToJump(float side) {
        // Jumps when a wall was touched within the last 0.4 s.
        if(info.sinceWall < 0.4f) {
            AIJump();
        }
    }

    /// <summary>
    /// jump function our stickman
    /// </summary> 
    private void AIJump() {
        // Jumps are at least 0.2 s apart.
        if (info.sinceJumped < 0.2f)
            return;
        // A wall touch older than the last ground contact no longer counts as a wall jump.
        if (info.sinceWall > info.sinceGrounded) {
            info.wallNormal = Vector3.zero;
        }
        // Jumping from ground, within 0.2 s of leaving it, or off a wall grants one air jump.
        // Setting the timers to 1 sends the next call to the air branch.
        if (info.isGrounded || info.sinceGrounded < 0.2f || info.wallNormal != Vector3.zero) {
            info.sinceGrounded = 1;
            info.sinceWall = 1;
            info.sinceJumped = 0;
            if(info.wallNormal != Vector3.zero) {
                info.wallNormal = Vector3.zero;
            }
            info.jumpTick = 1;
            movement.Jump(false, false);
        }
        else if (info.jumpTick > 0) {
            info.sinceGrounded = 1;
            info.sinceWall = 1;
            info.sinceJumped = 0;
            info.jumpTick--;
            movement.Jump(false, false);
        }
    }
}
