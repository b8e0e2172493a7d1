/*
 * Drives the game end to end, one xUnit fact per feature, through the GameTest helpers. Each test
 * launches the scene, then clicks buttons by path, presses keys, sends collision messages or calls
 * game methods directly. It advances simulated time with Wait before checking labels,
 * PersistenData values, health bar fills and rigidbody velocities. Every test starts from an empty
 * PlayerPrefs file and the same seed, so coin and kill counts start at their defaults. Tests that
 * call Launch a second time check what carries over into a rebuilt scene and what the old objects
 * keep.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One short test a job, as the buttons, keys and collisions reach the game.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void Launch_ShowsTheMenuInTheSavedLanguage()
    {
        // The saved values are set before Launch so that the menu reads them while it is built.
        // Language 1 gives the labels checked below.
        PersistenData.Language = 1;
        PersistenData.Coin = 120;
        Launch();

        Assert.Equal("Aventura", Label(Menu + "Adventure/lbAdventure"));
        // The pause panel's title in this language must not be on any label while the menu is
        // shown.
        Assert.DoesNotContain(Object.FindObjectsOfType<UILabel>(), l => l.text == "Pausa");
        Assert.Equal("120", Label("Scene/ShopCoin/CoinTopRight/lbCoin"));
        Assert.True(Program.Find("Scene/Menu/Panel").activeSelf);
        Assert.Equal(3, Game.dailyMission.todayMissions.Length);
        Assert.Equal("Today", Label("Scene/DailyReward/Panel/Day1/lbDay"));
        Assert.True(Game.visualEffect.visualObject.activeSelf);
        // Ten seconds of simulated time let the demo fighters behind the menu fight, so at least
        // one of them must have lost health.
        Wait(10);
        Assert.Contains(Game.visualEffect.demoFighters, f => Health(f) < 1);
    }

    [Fact]
    public void Endless_WavesUntilThePlayerFalls_ThenResults()
    {
        Launch();
        StartEndless();
        // Each pass presses H, which defeats every rival (see
        // DebugKeys_DefeatRivalsAndHandAWeapon), then waits for the next wave. All four fighters
        // must be back on the map's spawn points, with the map's tween at the origin.
        for (int wave = 2; wave <= 3; wave++)
        {
            Key(KeyCode.H);
            Wait(3);
            Assert.Equal("Wave " + wave, Label("Scene/Ingame/Panel/lbWaveName"));
            Map map = Object.FindObjectsOfType<Map>().Single();
            for (int i = 0; i < 4; i++)
                Assert.True(Vector3.Distance(map.spawnPosition[i].position, Game.players[i].mainRig.position) < 0.01f);
            Assert.Equal(Vector3.zero, map.tweener.transform.position);
        }
        // Changing waves must leave time running at normal speed.
        Assert.Equal(1f, Time.timeScale);

        // A bullet worth 1000 damage, credited to rival 1, is delivered to the player's main body
        // by sending the collision message directly, with no physics involved.
        Bullet shot = Object.Instantiate(Game.weaponPool[0].bulletPrefab, Vector3.zero, Quaternion.identity);
        shot.SetBullet(1000, Game.players[1]);
        shot.SendMessage("OnCollisionEnter", new Collision(Player.mainRig.gameObject));
        Wait(3);
        Assert.False(Player.isAlive);
        Assert.Equal("6", Label("Scene/Ingame/Panel/panelPostGame/panelEndless/lbKill"));
        Assert.Equal("1600", Label("Scene/Ingame/Panel/panelPostGame/panelEndless/lbTotalScore"));
        Assert.Equal(533, PersistenData.Coin);

        // The doubling button turns 533 coins into 1066 and then disappears, so it can pay out
        // only once.
        Click(PostGame + "panelEndless/x2CoinButton");
        Assert.Equal(1066, PersistenData.Coin);
        NotShown(PostGame + "panelEndless/x2CoinButton");
        // The stub's OpenURL only prints, so the console is captured around the Rate click to read
        // the store link back. It is restored before the assertion so later output is not
        // swallowed.
        System.IO.StringWriter output = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        Click(PostGame + "Rate");
        System.Console.SetOut(console);
        Assert.Contains("play.google.com", output.ToString());
        // Replay goes straight into a new match at the how-to-play page, and Find throws if
        // Continue is not shown.
        Click(PostGame + "Replay");
        Assert.True(Game.inGameplay);
        Program.Find(HowToPlay + "Continue");
    }

    [Fact]
    public void Adventure_LevelWonSavesStarsAndUnlocksTheNext()
    {
        Launch();
        // The Adventure panel is opened and closed once first, to check that Close hides it.
        Click(Menu + "Adventure");
        Click("Scene/Adventure/Panel/Close");
        NotShown("Scene/Adventure/Panel");
        Click(Menu + "Adventure");
        // In the first area only the first level starts unlocked, and no stars out of nine have
        // been earned.
        AdventureItem forest = Game.adventureUI.items[0];
        Assert.False(forest.items[0].locker.activeSelf);
        Assert.True(forest.items[1].locker.activeSelf);
        Assert.Equal("0/9", forest.lbStarCount.text);

        Click("Scene/Adventure/Panel/Adventure0/Level0");
        Click(HowToPlay + "Continue");
        Wait(3.5f);
        // H defeats the rivals, which wins the level.
        Key(KeyCode.H);
        Wait(3);

        Assert.Equal("You win!", Label("Scene/Ingame/Panel/panelPostGame/panelAdventure/lbWinOrLoose"));
        Assert.Equal(250, PersistenData.Coin);
        // Per-level stars are checked in order: 3 for the level just won, 0 for the second, which
        // the win unlocked, and -1 for the third.
        Assert.Equal(new[] { 3, 0, -1 }, PersistenData.GetAdventureStars(0));
        // The doubling button turns the 250 coins won into 500.
        Click(PostGame + "panelAdventure/x2CoinButtonA");
        Assert.Equal(500, PersistenData.Coin);

        Click(PostGame + "panelAdventure/buttonNextLevelA");
        Assert.Equal("Forest-Level 2", Label("Scene/Ingame/Panel/lbWaveName"));
        Click(HowToPlay + "Continue");
        Wait(3.5f);
        // The second level is lost by dealing the player 1000 damage directly. A loss must show
        // neither the next-level button nor the doubling button.
        Player.GetComponent<CharacterHealth>().TakeDamage(1000, Game.players[1]);
        Wait(3);
        Assert.Equal("You lose!", Label(PostGame + "panelAdventure/lbWinOrLoose"));
        NotShown(PostGame + "panelAdventure/buttonNextLevelA");
        NotShown(PostGame + "panelAdventure/x2CoinButtonA");
        Click(PostGame + "Menu");
        Assert.True(Program.Find(Menu + "Endless").activeSelf);
    }

    [Fact]
    public void Keyboard_MovesJumpsAimsAndAttacks()
    {
        Launch();
        StartEndless();
        Rigidbody rig = Player.mainRig;

        // D moves the player toward negative z while facing right, and A does the opposite, so z
        // is the side-to-side axis.
        Key(KeyCode.D, 0.1f);
        Assert.True(rig.velocity.z < 0 && Player.GetComponent<CharacterRotation>().lookingRight);
        Key(KeyCode.A, 0.1f);
        Assert.True(rig.velocity.z > 0 && !Player.GetComponent<CharacterRotation>().lookingRight);

        // With no input, the aim target must sit exactly on rival 1's main body.
        Wait(0.1f);
        Assert.Equal(Game.players[1].mainRig.position, Player.aimHelper.aimTarget.position);

        // At 120 frames a second, every other frame has no physics step; a press on either jumps.
        for (int i = 0; i < 2; i++)
        {
            rig.velocity = Vector3.zero;
            EngineHost.Press(KeyCode.Space);
            EngineHost.Frame(1f / 120);
            EngineHost.Release(KeyCode.Space);
            Assert.True(rig.velocity.y > 0);
        }
        // Lifted 10 units and given 0.3 s, the player is in the air. The first Space still gives
        // upward speed, but a second press gives none.
        Player.transform.position += Vector3.up * 10;
        Wait(0.3f);
        rig.velocity = Vector3.zero;
        Key(KeyCode.Space);
        Assert.True(rig.velocity.y > 0);
        rig.velocity = Vector3.zero;
        Key(KeyCode.Space);
        Assert.Equal(0, rig.velocity.y);

        // Facing away from every rival in reach, the punch hits nothing; between two rivals,
        // nearer the one behind, it lands on the one aimed at.
        foreach (CharacterInformation rival in Game.players.Skip(1))
            rival.Freeze(true);
        // Fills are read after the rivals are frozen, so any change below comes from the player's
        // punches.
        float behind = Health(Game.players[1]), ahead = Health(Game.players[2]);
        Player.transform.position = new Vector3(0, 0, -1.2f);
        Key(KeyCode.D);
        Key(KeyCode.K, 0.1f);
        Assert.Equal(behind, Health(Game.players[1]));
        Player.transform.position = new Vector3(0, 0, -0.1f);
        Key(KeyCode.A, 0.3f);
        Key(KeyCode.K, 0.1f);
        Assert.True(Health(Game.players[2]) < ahead);
        Assert.Equal(behind, Health(Game.players[1]));

        // A rival's emptied weapon, dropped within reach, is not picked up before it is cleared.
        Player.transform.position = new Vector3(0, 0, -1.9f);
        // Rival 1 gets weapon 2. Every loose weapon is destroyed so the player can only pick up
        // this one once it is dropped.
        Weapon emptied = Game.SpawnWeapon(2, Game.players[1], Vector3.zero, true);
        foreach (Weapon loose in Object.FindObjectsOfType<Weapon>().Where(w => w.owner == null))
            Object.Destroy(loose.gameObject);
        // The weapon is fired at the player every 0.3 s until it changes owner, with 20 shots as
        // the bound if it never does.
        for (int i = 0; i < 20 && emptied.owner == Game.players[1]; i++)
        {
            emptied.Shoot(Player.mainRig.position);
            Wait(0.3f);
        }
        Assert.False(Player.GetComponent<CharacterFighting>().hasWeapon);
        // A second later the shoot icon must still be hidden, so the emptied weapon was not picked
        // up late.
        Wait(1);
        NotShown("Scene/Controller/shootIcon");

        // A pistol handed to the player directly and fired with K must leave a bullet in the scene
        // and advance the Shoot mission.
        Game.SpawnWeapon(0, Player, Vector3.zero, true);
        Wait(0.3f);
        Key(KeyCode.K);
        Assert.NotEmpty(Object.FindObjectsOfType<Bullet>());
        Assert.Contains(Game.dailyMission.todayMissions, m => m.type == MissionType.Shoot && m.CurrentProgress > 0);
    }

    [Fact]
    public void Touch_JoystickMovesAimsAndSits_ButtonsAttackAndJump()
    {
        Launch(true);
        GameJoystick joystick = Game.joystickObject.GetComponent<GameJoystick>();
        // The joystick is touched and released once before the match, so the checks below run on a
        // joystick that has already been used.
        joystick.OnPointerDown(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(50, 0) });
        Wait(0.1f);
        joystick.OnPointerUp(new UnityEngine.EventSystems.PointerEventData());
        StartEndless();
        Rigidbody rig = Player.mainRig;

        // A press 300 to the right is clamped to a Value of exactly (1, 0). It moves the player
        // toward negative z and puts the aim target ahead of the aim origin on that side.
        joystick.OnPointerDown(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(300, 0) });
        Wait(0.1f);
        Assert.Equal(new Vector2(1, 0), joystick.Value);
        Assert.True(rig.velocity.z < 0);
        Assert.True(Player.aimHelper.aimTarget.position.z < Player.aimHelper.aimPosition.position.z);

        // Pulling down gives a downward velocity, the sitting the test name refers to.
        joystick.OnPointerDown(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(0, -100) });
        Wait(0.1f);
        Assert.True(rig.velocity.y < 0);
        joystick.OnPointerUp(new UnityEngine.EventSystems.PointerEventData());

        float before = Health(Game.players[1]);
        Click(Inplay + "Attack", 0.5f);
        Assert.True(Health(Game.players[1]) < before);

        // Velocity is zeroed first so that any upward speed can only come from the Jump button.
        rig.velocity = Vector3.zero;
        Click(Inplay + "Jump");
        Assert.True(rig.velocity.y > 0);
    }

    [Fact]
    public void ComputerFighters_TakeLooseWeaponsAndFight()
    {
        Launch();
        StartEndless();
        // Within one second some rival must hold a weapon from the floor. After twenty more
        // seconds the player must have lost health to them.
        Wait(1);
        Assert.Contains(Game.players.Skip(1), f => f.GetComponent<CharacterFighting>().hasWeapon);
        Wait(20);
        Assert.True(Health(Player) < 1);
    }

    [Fact]
    public void Weapons_DropEveryEighteenSeconds_EquippedAndBackpackWeaponsReachThePlayer()
    {
        // Owning weapons 2 and 3 before launch puts them in the selection list after "No Weapon".
        PersistenData.addNewPurchaseData("Weapon2");
        PersistenData.addNewPurchaseData("Weapon3");
        Launch();
        Click(Menu + "Endless");
        Click(HowToPlay + "Continue");
        Wait(0.1f);
        Assert.Equal(new[] { "No Weapon", "Rifle", "Launcher" }, Object.FindObjectsOfType<SelectWeaponPrefab>().Select(s => s.lbName.text));
        // Index [1] picks the second clone, the Rifle, which the match must hand to the player as
        // weapon id 2.
        Click(SelectWeapon + "grid/SelectWeaponItem(Clone)[1]");
        Click(SelectWeapon + "Start");
        Wait(3.5f);
        Assert.Equal(2, Player.GetComponentInChildren<Weapon>().id);
        // Weapons not held by the player at this point are the first drop.
        Weapon[] firstDrop = Object.FindObjectsOfType<Weapon>().Where(w => w.owner != Player).ToArray();

        // The backpack's second item swaps the player to weapon 3 and hides that slot.
        Click(Inplay + "Backpack/Panel/grid/BackpackItem(Clone)[1]");
        Assert.Equal(3, Player.GetComponentInChildren<Weapon>().id);
        Assert.False(Program.Find(Inplay + "Backpack/Panel/grid").transform.GetChild(1).gameObject.activeSelf);

        // After 18 more seconds at least one weapon from the first drop must be gone.
        Wait(18);
        Assert.Contains(firstDrop, w => w == null);
    }

    [Fact]
    public void Hits_BulletsGrenadesAndCratesHurtKnockBackAndKill()
    {
        Launch();
        StartEndless();
        CharacterInformation rival = Game.players[1];
        Game.SpawnWeapon(0, Player, Vector3.zero, true);
        Wait(0.3f);
        Key(KeyCode.K);
        Bullet bullet = Object.FindObjectsOfType<Bullet>()[0];
        // Child 1 of the rival is used as the head. The hit must count a headshot, push that part,
        // and lower the fill by 50/300, about 0.167, compared to three decimal places.
        GameObject head = rival.transform.GetChild(1).gameObject;
        float before = Health(rival);
        bullet.SendMessage("OnCollisionEnter", new Collision(head));
        Assert.Equal(1, Player.headShots);
        Assert.True(head.GetComponent<Rigidbody>().velocity.magnitude > 0);
        Assert.Equal(before - 50f / 300f, Health(rival), 3);

        // A grenade from weapon 3, worth 300 and credited to the player, hits the rival's body and
        // must kill it.
        Grenade grenade = Object.Instantiate(Game.weaponPool[3].grenadePrefab, rival.mainRig.position, Quaternion.identity);
        grenade.SetBullet(300, Player);
        grenade.SendMessage("OnCollisionEnter", new Collision(rival.mainRig.gameObject));
        Wait(0.1f);
        Assert.False(rival.isAlive);
        Assert.Equal(3, Player.kills);
    }

    [Fact]
    public void PowerUps_HealImmortalAndFreeze()
    {
        // One of each power-up is stocked before launch so that all three slots are built.
        PersistenData.HealPowerUps = 1;
        PersistenData.ImmoPowerUps = 1;
        PersistenData.FreezePowerUps = 1;
        Launch();
        StartEndless();
        Assert.Equal("1", Label(Inplay + "gridPowerUps/PowerUp0/Count"));
        CharacterHealth health = Player.GetComponent<CharacterHealth>();

        // After 100 damage, PowerUp0 heals to a full bar, and its slot disappears once its single
        // use is spent.
        health.TakeDamage(100, Game.players[1]);
        Click(Inplay + "gridPowerUps/PowerUp0");
        Assert.Equal(1, Health(Player));
        NotShown(Inplay + "gridPowerUps/PowerUp0");

        // PowerUp1 makes the player take no damage from the next hit.
        Click(Inplay + "gridPowerUps/PowerUp1");
        health.TakeDamage(100, Game.players[1]);
        Assert.Equal(1, Health(Player));

        // PowerUp2 freezes every rival, and they move again after 3.2 s. Two seconds later, 5.2 s
        // after PowerUp1, damage lands again, so immortality has worn off.
        Click(Inplay + "gridPowerUps/PowerUp2");
        Assert.All(Game.players.Skip(1), f => Assert.True(f.freeze));
        Wait(3.2f);
        Assert.All(Game.players.Skip(1), f => Assert.False(f.freeze));
        Wait(2);
        health.TakeDamage(100, Game.players[1]);
        Assert.True(Health(Player) < 1);

        // A heal bought after the last one was used up has its slot in the next match.
        PersistenData.HealPowerUps = 1;
        Click(Inplay + "Pause");
        Click(Paused + "Menu");
        StartEndless();
        Player.GetComponent<CharacterHealth>().TakeDamage(100, Game.players[1]);
        Click(Inplay + "gridPowerUps/PowerUp0");
        Assert.Equal(1, Health(Player));
    }

    [Fact]
    public void Pause_StopsTheGame_ResumeAndQuitToMenu()
    {
        Launch();
        Click(Menu + "Endless");
        Click(HowToPlay + "Continue");
        // Pausing right after Continue keeps the player frozen for five seconds, so the count down
        // does not run while paused.
        Click(Inplay + "Pause");
        Assert.Equal("Paused", Label(Paused + "lbPausedTitle"));
        Wait(5);
        Assert.True(Player.freeze);

        Click(Paused + "Resume");
        NotShown(Paused);
        // After Resume, the 3.5 s count down has to run before the player is unfrozen.
        Wait(3.5f);
        Assert.False(Player.freeze);
        Click(Inplay + "Pause");
        Click(Paused + "Menu");
        // Quitting from pause must restore timeScale to 1 and leave only the menu's demo fighters.
        Wait(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Program.Find(Menu + "Endless").activeSelf);
        Assert.DoesNotContain(Object.FindObjectsOfType<CharacterInformation>(), f => !f.isDemo);
    }

    [Fact]
    public void WeaponShop_BuysUpgradesEquipsAndSellsPowerUps()
    {
        PersistenData.Coin = 1000;
        Launch();
        Click(Menu + "Shop");
        // Five shop items are listed, and the first, the Pistol, is selected on opening.
        Assert.Equal(5, Object.FindObjectsOfType<ShopItemPrefab>().Length);
        Assert.Equal("Pistol", Label(Shop + "lbName"));
        Assert.Equal("Weapons", Label(Shop + "sprButtonWeapons/lbWeaponTab"));

        // Buying the Pistol takes 100 of the 1000 coins and replaces the buy group with the use
        // group.
        Click(Shop + "groupBuy/gridBuy/buttonCoin");
        Assert.True(PersistenData.checkHasItem("Weapon0"));
        Assert.Equal(900, PersistenData.Coin);
        NotShown(Shop + "groupBuy");
        UILabel[] weaponLabels = Program.Find(Shop + "groupWeapon").GetComponentsInChildren<UILabel>();
        Assert.Single(weaponLabels, l => l.text == "You can upgrade this weapon");
        // Nine upgrades reach level 9, the maximum, which hides the upgrade group and the upgrade
        // hint.
        for (int i = 0; i < 9; i++)
            Click(Shop + "groupUse/groupUpgrade/Upgrade");
        Assert.Equal("Maximum level", Label(Shop + "groupWeapon/lbUpgradeDesc"));
        Assert.DoesNotContain(weaponLabels, l => l.text == "You can upgrade this weapon");
        Assert.Equal(9, Game.weaponPool[0].Level);
        NotShown(Shop + "groupUse/groupUpgrade");
        // buttonUse toggles: the first click equips weapon 0, and the second sets it back to -1.
        Click(Shop + "groupUse/buttonUse");
        Assert.Equal(0, PersistenData.UsingWeapon);
        Click(Shop + "groupUse/buttonUse");
        Assert.Equal(-1, PersistenData.UsingWeapon);
        // Selecting the second item, which is not owned, hides the use group.
        Click(Shop + "grid/ShopItem(Clone)[1]");
        NotShown(Shop + "groupUse");

        // On the power-ups tab, buying adds one heal, and the weapon level label must not be
        // shown.
        Click(Shop + "sprButtonPowerUps");
        Click(Shop + "groupBuy/gridBuy/buttonCoin");
        Assert.Equal(1, PersistenData.HealPowerUps);
        Assert.Equal("1", Label(Shop + "groupPowerUp/lbAmount"));
        Assert.False(Game.menuUI.shopItem.lbLevel.gameObject.activeInHierarchy);
        Click(Shop + "sprButtonWeapons");
        Assert.Equal("Pistol", Label(Shop + "lbName"));
        Click(Shop + "Close");
        NotShown(Shop);
    }

    [Fact]
    public void CoinShop_ListsPacks_PurchaseIsUnpaid_LabelFollowsCoins()
    {
        Launch();
        Click("Scene/ShopCoin/CoinTopRight/Shop");
        Assert.Equal("+2000", Label("Scene/ShopCoin/Panel/Pack1/lbAmount"));
        Assert.Equal("2.99$", Label("Scene/ShopCoin/Panel/Pack1/lbPrice"));
        // A coin pack is not paid for here, so coins stay at 0.
        Click("Scene/ShopCoin/Panel/Pack1");
        Assert.Equal(0, PersistenData.Coin);
        Click("Scene/ShopCoin/Panel/Close");
        NotShown("Scene/ShopCoin/Panel");
        // Changing Coin updates the top-right label at once, without a rebuild.
        PersistenData.Coin += 35;
        Assert.Equal("35", Label("Scene/ShopCoin/CoinTopRight/lbCoin"));

        // A rebuilt scene leaves the old label alone.
        UILabel old = Program.Find("Scene/ShopCoin/CoinTopRight/lbCoin").GetComponent<UILabel>();
        Launch();
        // Setting Coin after the rebuild must not reach the label of the earlier scene.
        PersistenData.Coin = 7;
        Assert.Equal("35", old.text);
    }

    [Fact]
    public void DailyMissions_ProgressFromTheFightAndRewardCollectedOnce()
    {
        Launch();
        StartEndless();
        // H in the first wave defeats the rivals, giving the three kills the Kill mission expects.
        Key(KeyCode.H);
        Wait(3);
        Click(Inplay + "Pause");
        Click(Paused + "Menu");
        Mission[] missions = Game.dailyMission.todayMissions;
        Mission kills = missions.First(m => m.type == MissionType.Kill);
        Assert.Equal(3, kills.CurrentProgress);

        Mission done = missions.First(m => m.type == MissionType.ClearWave);
        // Adding 5 to the clear-wave mission must fill it exactly to its amount.
        Game.dailyMission.AddMissionProgress(MissionType.ClearWave, 5);
        Assert.Equal(done.Amount, done.CurrentProgress);
        Click(Menu + "Missions");
        string button = "Scene/Missions/Panel/Mission" + System.Array.IndexOf(missions, done) + "/sprButton";
        // The reward is claimed twice but must be paid only once, so coins equal a single reward.
        Click(button);
        Click(button);
        Assert.Equal(done.Reward, PersistenData.Coin);
        Click("Scene/Missions/Panel/Close");
        NotShown("Scene/Missions/Panel");

        // Kill progress must still read 3 after a relaunch, since the PlayerPrefs file persists
        // across Launch.
        Launch();
        Assert.Equal(3, Game.dailyMission.todayMissions.First(m => m.type == MissionType.Kill).CurrentProgress);
    }

    [Fact]
    public void DailyReward_OnceADay()
    {
        Launch();
        // The first claim pays 50 coins and hides the Claim button.
        Click("Scene/DailyReward/Panel/Claim");
        Assert.Equal(50, PersistenData.Coin);
        NotShown("Scene/DailyReward/Panel/Claim");

        // A second launch on the same day builds no reward panel. GameObject.Find gives null here,
        // where Program.Find would throw.
        Launch();
        Assert.Null(GameObject.Find("Scene/DailyReward/Panel"));
        // Moving the saved day back to yesterday's ticks makes the next launch offer day 2.
        PlayerPrefs.SetString("DailyRewardDay", System.DateTime.Today.AddDays(-1).Ticks.ToString());
        Launch();
        Assert.Equal("Today", Label("Scene/DailyReward/Panel/Day2/lbDay"));
    }

    [Fact]
    public void Options_SoundMusicLanguageAndRestore()
    {
        Launch();
        Click(Menu + "Options");
        // Sound and Music each switch off with one click.
        Click("Scene/Options/Panel/Sound");
        Click("Scene/Options/Panel/Music");
        Assert.False(PersistenData.Sound);
        Assert.Equal("Off", Label("Scene/Options/Panel/lbMusic"));

        // Next moves to the next language, and menu labels change at once without a rebuild.
        Click("Scene/Options/Panel/Next");
        Assert.Equal("Español", Label("Scene/Options/Panel/lbLanguage"));
        Assert.Equal("Tienda", Label(Menu + "Shop/lbShop"));
        Assert.Equal("No", Label("Scene/Options/Panel/lbSound"));

        // Restore must not grant a weapon that was never bought.
        Click("Scene/Options/Panel/Restore");
        Assert.False(PersistenData.checkHasItem("Weapon4"));
        Click("Scene/Options/Panel/Close");
        NotShown("Scene/Options/Panel");

        // A rebuilt scene leaves the old labels alone.
        UILabel old = Program.Find(Menu + "Shop/lbShop").GetComponent<UILabel>();
        Launch();
        // Changing the language after the rebuild must not reach labels of the earlier scene.
        PersistenData.Language = 0;
        Assert.Equal("Tienda", old.text);
    }

    [Fact]
    public void Menu_ExitConfirmsAndQuits_GuidePagesTurn()
    {
        Launch();
        bool quit = false;
        // The stub's Quit raises Application.quitting, so a handler records the call. It is
        // removed again before the assertion so it stays out of later tests.
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Click(Menu + "Exit");
        Click(Menu + "confirmExit/KeepPlaying");
        NotShown(Menu + "confirmExit");
        Click(Menu + "Exit");
        Assert.Equal("Do you really want to quit?", Label(Menu + "confirmExit/lbReallyWantToQuit"));
        Click(Menu + "confirmExit/Quit");
        Application.quitting -= onQuit;
        Assert.True(quit);

        Click(Menu + "Endless");
        IngameUI ingame = Game.ingameUI;
        // The guide pages wrap around. Next from page 0 gives page 1, two Prev clicks go 1 to 0 to
        // 2, and Next from 2 wraps to 0.
        Click(HowToPlay + "Next");
        Assert.Equal(ingame.guideObjects[1].gameObject, ingame.center.centeredObject);
        Click(HowToPlay + "Prev");
        Click(HowToPlay + "Prev");
        Assert.Equal(ingame.guideObjects[2].gameObject, ingame.center.centeredObject);
        Click(HowToPlay + "Next");
        Assert.Equal(ingame.guideObjects[0].gameObject, ingame.center.centeredObject);
    }

    [Fact]
    public void Effects_ExplosionShakesTheCamera_LaserSight_CleanUp()
    {
        Launch();
        StartEndless();
        Rigidbody camera = Program.Find("Scene/Camera").GetComponent<Rigidbody>();
        // A grenade at (0, 5, 20), exploded directly, must still set the camera's rigidbody
        // moving.
        Explosion blast = Object.Instantiate(Game.weaponPool[3].grenadePrefab, new Vector3(0, 5, 20), Quaternion.identity).GetComponentInChildren<Explosion>();
        blast.Explode();
        Assert.True(camera.velocity.magnitude > 0);

        Weapon pistol = Game.SpawnWeapon(0, Player, Vector3.zero, true);
        Wait(0.3f);
        LineRenderer beam = pistol.GetComponentInChildren<LineRenderer>();
        // The laser sight's two points must lie along the muzzle's forward direction, within 0.01.
        Vector3 along = (beam.GetPosition(1) - beam.GetPosition(0)).normalized;
        Assert.True(Vector3.Distance(pistol.muzzleTransform.forward, along) < 0.01f);

        // Bullets present beforehand are excluded so that Single finds the one just fired. Four
        // seconds later it must have been destroyed.
        Bullet[] earlier = Object.FindObjectsOfType<Bullet>();
        Key(KeyCode.K);
        Bullet shot = Object.FindObjectsOfType<Bullet>().Except(earlier).Single();
        Wait(4);
        Assert.True(shot == null);
    }

    [Fact]
    public void DebugKeys_DefeatRivalsAndHandAWeapon()
    {
        Launch();
        StartEndless();
        // O hands the player a weapon, and H defeats every rival.
        Key(KeyCode.O);
        Assert.True(Player.GetComponent<CharacterFighting>().hasWeapon);
        Key(KeyCode.H);
        Assert.All(Game.players.Skip(1), f => Assert.False(f.isAlive));
    }
}
