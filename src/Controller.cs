/*
 * Turns player input into actions for one stickman. SetControl must be called first to bind the
 * character's components and the Game, and ShowController must be called before FixedUpdate acts.
 * Touch input comes from a joystick and a hold-to-attack button. Keyboard input uses A and D to
 * move, Space to jump and K to attack, and also aims automatically at the nearest foe in front.
 * Power-ups spend stored counts and then refresh the in-game count display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Controller : MonoBehaviour {
    CharacterMovement movement;
    public CharacterInformation info;
    CharacterStep step;
    CharacterRotation rotation;
    AimHelper aimHelper;
    CharacterFighting fighting;
    
    bool holdAttack;
    public GameJoystick joystick;
    Coroutine worldFreezeCoro;
    Game game;

    /// <summary>
    /// Starts false, so nothing moves until ShowController is called. HideController also clears
    /// holdAttack, so an attack held through the hide does not resume later.
    /// </summary>
    bool canControl;

    public GameObject punchIcon;
    public GameObject shootIcon;

    public bool mobileController;

    public void ShowAttackIcon(bool hasWeapon) {
        punchIcon.SetActive(!hasWeapon);
        shootIcon.SetActive(hasWeapon);
    }

    public void HideController() {
        holdAttack = false;
        canControl = false;
    }

    public void ShowController() {
        canControl = true;
    }

    private void Update() {
        if (mobileController) {
            if (joystick.Value.magnitude > 0.1f) {
                aimHelper.JoystickAim(joystick.Value);
            }
        }
        // A key press lasts one frame, so it is read here and not in FixedUpdate, which may run
        // zero or several times in a frame.
        else if (info != null && Input.GetKeyDown(KeyCode.Space)) {
            Jump();
        }
    }

    private void FixedUpdate() {
        if (info == null)
            return;
        if (!info.isAlive)
            return;
        if (!canControl)
            return;
        if (mobileController) {
            if (Mathf.Abs(joystick.Value.x) > 0.1f) {
                step.PlayRunAnimation();
                // The joystick's x is negated, to match the keyboard mapping where A moves +1.
                movement.Move(-joystick.Value.x);
            }
            else {
                step.StopRunAnimation();
            }
            if(joystick.Value.y < -0.95f) {
                movement.Sit();
            }
            // holdAttack is set by the button events, so the attack repeats on every physics step
            // while the button is pressed.
            if (holdAttack) {
                Attack();
            }
        }
        else { 
            if (Input.GetKey(KeyCode.A)) {
                step.PlayRunAnimation();
                movement.Move(1);
            }
            else if (Input.GetKey(KeyCode.D)) {
                step.PlayRunAnimation();
                movement.Move(-1);
            }
            else {
                step.StopRunAnimation();
            }

            // Players 1000 or more units away are never chosen as the aim target.
            float minDistance = 1000;

            CharacterInformation enemyChar = null;

            foreach (CharacterInformation e in game.players) {
                if (e == info) continue;
                if (!e.isAlive) continue;
                float direction = Mathf.Sign(e.mainRig.position.z - info.mainRig.position.z);
                // Keeps only players on the side the character faces. Facing right means facing
                // negative z, so a direction of -1 counts only when lookingRight is true.
                if (!((direction < 0 && rotation.lookingRight) || (direction > 0 && !rotation.lookingRight))) {
                    continue;
                }
                float dis = Vector3.Distance(info.mainRig.position, e.mainRig.position);
                if(dis < minDistance) {
                    enemyChar = e;
                    minDistance = dis;
                }
            }

            if(enemyChar != null) {
                aimHelper.aimTarget.transform.position = enemyChar.mainRig.position;
            }
            else {
                // With no foe ahead, the aim point is set 10 units along z from aimPosition, on
                // the side the character faces.
                float rotationMultiple = rotation.lookingRight ? -1 : 1;
                aimHelper.TargetAim(aimHelper.aimPosition.position + new Vector3(0f, 0f, rotationMultiple*10f));
            }
            if (Input.GetKey(KeyCode.K)) {
                Attack();
            }
        }
    }
    
    public void Jump() {
        if (!info.isAlive)
            return;
        if (!canControl)
            return;
        // A wall contact older than the last ground contact no longer allows a wall jump.
        if (info.sinceWall > info.sinceGrounded) {
            info.wallNormal = Vector3.zero;
        }
        // A full jump is allowed when grounded, within 0.2 s of leaving the ground, or on a wall,
        // and it grants one extra air jump through jumpTick. Setting sinceGrounded to 1 stops the
        // 0.2 s window from allowing a second grounded jump right away.
        if (info.isGrounded || info.sinceGrounded < 0.2f || info.wallNormal != Vector3.zero) {
            info.sinceGrounded = 1;
            info.sinceWall = 1;
            info.sinceJumped = 0;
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

    public void OnHoldButtonAttack() {
        holdAttack = true;
    }

    public void OnReleaseButtonAttack() {
        holdAttack = false;
    }

    void Attack() {
        if (!info.isAlive)
            return;
        if (!canControl)
            return;
        
        // Each call made while armed adds one Shoot mission step. This happens before, and apart
        // from, whatever fighting.Attack does.
        if (fighting.hasWeapon) {
            game.dailyMission.AddMissionProgress(MissionType.Shoot, 1);
        }
        fighting.Attack();
        
    }

    public void SetControl(CharacterInformation info, Game game) {
        this.game = game;
        aimHelper = info.GetComponentInChildren<AimHelper>();
        fighting = info.GetComponent<CharacterFighting>();
        // Keeps the punch and shoot icons in step with later weapon changes. The call below starts
        // the UI showing the punch icon.
        fighting.OnWeaponChange += ShowAttackIcon;
        this.info = info;
        step = info.GetComponent<CharacterStep>();
        movement = info.GetComponent<CharacterMovement>();
        rotation = info.GetComponent<CharacterRotation>();
        ShowAttackIcon(false);
    }

    /// <summary>
    /// use power up if available. You need to extend new power up and add new action at here
    /// </summary>
    public void UseHealthPowerUp() {
        if (!info.isAlive)
            return;
        if (!canControl)
            return;
        if(PersistenData.HealPowerUps>0) {
            UsePowerUp(0);
        }
    }

    public void UseImmoPowerUp() {
        if (!info.isAlive)
            return;
        if (!canControl)
            return;
        if (PersistenData.ImmoPowerUps > 0) {
            UsePowerUp(1);
        }
    }

    public void UseFreezePowerUp() {
        if (!info.isAlive)
            return;
        if (!canControl)
            return;
        if (PersistenData.FreezePowerUps > 0) {
            UsePowerUp(2);
        }
    }

    /// <summary>
    /// Ids: 0 heals, 1 makes the character immortal for 5, and 2 freezes everyone else for 3
    /// seconds. The count is checked only by the Use methods above. Any id refreshes the power-up
    /// display.
    /// </summary>
    public void UsePowerUp(int id) {
        switch (id) {
            case 0:
                PersistenData.HealPowerUps -= 1;
                info.Heal();
                break;
            case 1:
                PersistenData.ImmoPowerUps -= 1;
                info.Immortal(5);
                break;
            case 2:
                PersistenData.FreezePowerUps -= 1;
                // Using freeze again stops the running coroutine before its unfreeze step runs.
                // The new coroutine freezes the others again and unfreezes them 3 seconds after
                // this use.
                if (worldFreezeCoro != null) {
                    StopCoroutine(worldFreezeCoro);
                }
                worldFreezeCoro = StartCoroutine(coroWorldFreeze(3, info));
                break;
            default:
                break;
        }
        game.ingameUI.ShowPowerUpCount();
    }

    /// <summary>
    /// Every player except the caster is frozen with an effect at its rig. After the scaled-time
    /// wait, game.players is read again and each player except the caster is unfrozen.
    /// </summary>
    IEnumerator coroWorldFreeze(float duration, CharacterInformation caster) {
        foreach (CharacterInformation c in game.players) {
            if (c != caster) {
                c.GetComponent<CharacterParticles>().PlayFreezeEffect(c.mainRig.position);
                c.Freeze(true);
            }
        }
        yield return new WaitForSeconds(duration);
        foreach (CharacterInformation c in game.players) {
            if (c != caster) {
                c.DeFreeze();
            }
        }
    }
}
