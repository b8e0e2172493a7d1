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
        PersistenData.Language = 1;
        PersistenData.Coin = 120;
        Launch();

        Assert.Equal("Aventura", Label("Scene/Language/lbAdventure"));
        Assert.Equal("120", Label("Scene/ShopCoin/CoinTopRight/lbCoin"));
        Assert.True(Program.Find("Scene/Menu/Panel").activeSelf);
        Assert.Equal(3, Game.dailyMission.todayMissions.Length);
        Assert.Equal("Today", Label("Scene/DailyReward/Panel/Day1/lbDay"));
        Assert.True(Game.visualEffect.visualObject.activeSelf);
        Wait(10);
        Assert.Contains(Game.visualEffect.demoFighters, f => Health(f) < 1);
    }

    [Fact]
    public void Endless_WavesUntilThePlayerFalls_ThenResults()
    {
        Launch();
        StartEndless();
        Key(KeyCode.H);
        Wait(3);
        Assert.Equal("Wave 2", Label("Scene/Ingame/Panel/lbWaveName"));
        Assert.Equal(1f, Time.timeScale);

        Bullet shot = Object.Instantiate(Game.weaponPool[0].bulletPrefab, Vector3.zero, Quaternion.identity);
        shot.SetBullet(1000, Game.players[1]);
        shot.SendMessage("OnCollisionEnter", new Collision(Player.mainRig.gameObject));
        Wait(3);
        Assert.False(Player.isAlive);
        Assert.Equal("3", Label("Scene/Ingame/Panel/panelPostGame/panelEndless/lbKill"));
        Assert.Equal("800", Label("Scene/Ingame/Panel/panelPostGame/panelEndless/lbTotalScore"));
        Assert.Equal(267, PersistenData.Coin);

        Click("Scene/Ingame", "x2Coin");
        Assert.Equal(534, PersistenData.Coin);
        Click("Scene/Ingame", "Replay");
        Assert.True(Game.inGameplay);
        Click("Scene/Ingame", "ToMenu");
        Assert.True(Program.Find("Scene/Menu/Panel").activeSelf);
    }

    [Fact]
    public void Adventure_LevelWonSavesStarsAndUnlocksTheNext()
    {
        Launch();
        Click("Scene/Adventure", "ShowAdventures");
        AdventureItem forest = Game.adventureUI.items[0];
        Assert.False(forest.items[0].locker.activeSelf);
        Assert.True(forest.items[1].locker.activeSelf);
        Assert.Equal("0/9", forest.lbStarCount.text);

        Click("Scene/Adventure/Panel/Adventure0/Level0", "ClickItem");
        Click("Scene/Ingame", "ShowSelectWeapon");
        Wait(3.5f);
        Key(KeyCode.H);
        Wait(3);

        Assert.Equal("You win!", Label("Scene/Ingame/Panel/panelPostGame/panelAdventure/lbWinOrLoose"));
        Assert.Equal(250, PersistenData.Coin);
        Assert.Equal(new[] { 3, 0, -1 }, PersistenData.GetAdventureStars(0));
        Assert.True(Game.ingameUI.buttonNextLevelA.activeSelf);

        Click("Scene/Ingame", "NextLevel");
        Assert.Equal("Forest-Level 2", Label("Scene/Ingame/Panel/lbWaveName"));
    }

    [Fact]
    public void Keyboard_MovesJumpsAimsAndAttacks()
    {
        Launch();
        StartEndless();
        Rigidbody rig = Player.mainRig;

        Key(KeyCode.D, 0.1f);
        Assert.True(rig.velocity.z < 0 && Player.GetComponent<CharacterRotation>().lookingRight);
        Key(KeyCode.A, 0.1f);
        Assert.True(rig.velocity.z > 0 && !Player.GetComponent<CharacterRotation>().lookingRight);

        Wait(0.1f);
        Assert.Equal(Game.players[1].mainRig.position, Player.aimHelper.aimTarget.position);

        rig.velocity = Vector3.zero;
        Key(KeyCode.Space);
        Assert.True(rig.velocity.y > 0);
        Player.transform.position += Vector3.up * 10;
        Wait(0.3f);
        rig.velocity = Vector3.zero;
        Key(KeyCode.Space);
        Assert.True(rig.velocity.y > 0);
        rig.velocity = Vector3.zero;
        Key(KeyCode.Space);
        Assert.Equal(0, rig.velocity.y);

        Player.transform.position -= Vector3.up * 10;
        float before = Health(Game.players[1]);
        Key(KeyCode.K, 0.1f);
        Assert.True(Health(Game.players[1]) < before);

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
        StartEndless();
        GameJoystick joystick = Object.FindObjectsOfType<GameJoystick>()[0];
        Rigidbody rig = Player.mainRig;

        joystick.OnPointerDown(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(300, 0) });
        Wait(0.1f);
        Assert.Equal(new Vector2(1, 0), joystick.Value);
        Assert.True(rig.velocity.z < 0);
        Assert.True(Player.aimHelper.aimTarget.position.z < Player.aimHelper.aimPosition.position.z);

        joystick.OnPointerDown(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(0, -100) });
        Wait(0.1f);
        Assert.True(rig.velocity.y < 0);
        joystick.OnPointerUp(new UnityEngine.EventSystems.PointerEventData());

        float before = Health(Game.players[1]);
        Click("Scene/Controller", "OnHoldButtonAttack");
        Wait(0.5f);
        Click("Scene/Controller", "OnReleaseButtonAttack");
        Assert.True(Health(Game.players[1]) < before);

        rig.velocity = Vector3.zero;
        Click("Scene/Controller", "Jump");
        Assert.True(rig.velocity.y > 0);
    }

    [Fact]
    public void ComputerFighters_TakeLooseWeaponsAndFight()
    {
        Launch();
        StartEndless();
        Wait(1);
        Assert.Contains(Game.players.Skip(1), f => f.GetComponent<CharacterFighting>().hasWeapon);
        Wait(20);
        Assert.True(Health(Player) < 1);
    }

    [Fact]
    public void Weapons_DropEveryEighteenSeconds_EquippedAndBackpackWeaponsReachThePlayer()
    {
        PersistenData.addNewPurchaseData("Weapon2");
        PersistenData.addNewPurchaseData("Weapon3");
        PersistenData.UseWeapon(2);
        Launch();
        Click("Scene/Menu", "LoadEndless");
        Click("Scene/Ingame", "ShowSelectWeapon");
        Wait(0.1f);
        Assert.Equal(3, Object.FindObjectsOfType<SelectWeaponPrefab>().Length);
        Click("Scene/Ingame", "StartPlayGame");
        Wait(3.5f);
        Assert.Equal(2, Player.GetComponentInChildren<Weapon>().id);
        Weapon[] firstDrop = Object.FindObjectsOfType<Weapon>().Where(w => w.owner != Player).ToArray();

        Click("Scene/Backpack/Panel/grid/BackpackItem(Clone)[1]", "ClickThisItem");
        Assert.Equal(3, Player.GetComponentInChildren<Weapon>().id);
        Assert.False(Program.Find("Scene/Backpack/Panel/grid").transform.GetChild(1).gameObject.activeSelf);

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
        GameObject head = rival.transform.GetChild(1).gameObject;
        float before = Health(rival);
        bullet.SendMessage("OnCollisionEnter", new Collision(head));
        Assert.Equal(1, Player.headShots);
        Assert.True(head.GetComponent<Rigidbody>().velocity.magnitude > 0);
        Assert.Equal(before - 50f / 300f, Health(rival), 3);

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
        PersistenData.HealPowerUps = 1;
        PersistenData.ImmoPowerUps = 1;
        PersistenData.FreezePowerUps = 1;
        Launch();
        StartEndless();
        Assert.Equal("1", Label("Scene/Ingame/Panel/gridPowerUps/PowerUp0/Count"));
        CharacterHealth health = Player.GetComponent<CharacterHealth>();

        health.TakeDamage(100, Game.players[1]);
        Click("Scene/Controller", "UseHealthPowerUp");
        Assert.Equal(1, Health(Player));
        Assert.False(Game.ingameUI.lbPowerUpCount[0].transform.parent.gameObject.activeSelf);

        Click("Scene/Controller", "UseImmoPowerUp");
        health.TakeDamage(100, Game.players[1]);
        Assert.Equal(1, Health(Player));

        Click("Scene/Controller", "UseFreezePowerUp");
        Assert.All(Game.players.Skip(1), f => Assert.True(f.freeze));
        Wait(3.2f);
        Assert.All(Game.players.Skip(1), f => Assert.False(f.freeze));
        Wait(2);
        health.TakeDamage(100, Game.players[1]);
        Assert.True(Health(Player) < 1);
    }

    [Fact]
    public void Pause_StopsTheGame_ResumeAndQuitToMenu()
    {
        Launch();
        Click("Scene/Menu", "LoadEndless");
        Click("Scene/Ingame", "ShowSelectWeapon");
        Click("Scene/Game", "PauseGame");
        Assert.True(Game.ingameUI.pausePanel.activeSelf);
        Wait(5);
        Assert.True(Player.freeze);

        Click("Scene/Game", "ResumeGame");
        Wait(3.5f);
        Assert.False(Player.freeze);
        Click("Scene/Game", "PauseGame");
        Click("Scene/Ingame", "ToMenu");
        Wait(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Program.Find("Scene/Menu/Panel").activeSelf);
        Assert.DoesNotContain(Object.FindObjectsOfType<CharacterInformation>(), f => !f.isDemo);
    }

    [Fact]
    public void WeaponShop_BuysUpgradesEquipsAndSellsPowerUps()
    {
        PersistenData.Coin = 1000;
        Launch();
        Click("Scene/Menu", "OpenShop");
        Assert.Equal(5, Object.FindObjectsOfType<ShopItemPrefab>().Length);
        Assert.Equal("Pistol", Label("Scene/Shop/Panel/lbName"));

        Click("Scene/Shop", "BuyWithCoin");
        Assert.True(PersistenData.checkHasItem("Weapon0"));
        Assert.Equal(900, PersistenData.Coin);
        for (int i = 0; i < 9; i++)
            Click("Scene/Shop", "UpgradeWeapon");
        Assert.Equal("Maximum level", Label("Scene/Shop/Panel/lbUpgradeDesc"));
        Assert.Equal(9, Game.weaponPool[0].Level);
        Click("Scene/Shop", "EquipWeapon");
        Assert.Equal(0, PersistenData.UsingWeapon);
        Click("Scene/Shop", "EquipWeapon");
        Assert.Equal(-1, PersistenData.UsingWeapon);

        Click("Scene/Shop", "ShowPowerUps");
        Click("Scene/Shop", "BuyWithCoin");
        Assert.Equal(1, PersistenData.HealPowerUps);
        Assert.Equal("1", Label("Scene/Shop/Panel/lbAmount"));
    }

    [Fact]
    public void CoinShop_ListsPacks_PurchaseIsUnpaid_LabelFollowsCoins()
    {
        Launch();
        Click("Scene/ShopCoin", "Show");
        Assert.Equal("+2000", Label("Scene/ShopCoin/Panel/Pack1/lbAmount"));
        Assert.Equal("2.99$", Label("Scene/ShopCoin/Panel/Pack1/lbPrice"));
        Click("Scene/ShopCoin/Panel/Pack1", "ClickItem");
        Assert.Equal(0, PersistenData.Coin);
        PersistenData.Coin += 35;
        Assert.Equal("35", Label("Scene/ShopCoin/CoinTopRight/lbCoin"));
    }

    [Fact]
    public void DailyMissions_ProgressFromTheFightAndRewardCollectedOnce()
    {
        Launch();
        StartEndless();
        Key(KeyCode.H);
        Wait(3);
        Click("Scene/Ingame", "ToMenu");
        Click("Scene/Missions", "ShowPanel");
        Mission[] missions = Game.dailyMission.todayMissions;
        Mission kills = missions.First(m => m.type == MissionType.Kill);
        Assert.Equal(3, kills.CurrentProgress);

        Mission done = missions.First(m => m.type == MissionType.ClearWave);
        Game.dailyMission.AddMissionProgress(MissionType.ClearWave, 5);
        Assert.Equal(done.Amount, done.CurrentProgress);
        Assert.True(Game.dailyMission.CollectPrize(done.missionOrder));
        Assert.False(Game.dailyMission.CollectPrize(done.missionOrder));
        Assert.Equal(done.Reward, PersistenData.Coin);

        Launch();
        Assert.Equal(3, Game.dailyMission.todayMissions.First(m => m.type == MissionType.Kill).CurrentProgress);
    }

    [Fact]
    public void DailyReward_OnceADay()
    {
        Launch();
        Click("Scene/DailyReward", "Collect");
        Assert.Equal(50, PersistenData.Coin);
        Assert.Null(GameObject.Find("Scene/DailyReward/Panel"));

        Launch();
        Assert.Null(GameObject.Find("Scene/DailyReward/Panel"));
        PlayerPrefs.SetString("DailyRewardDay", System.DateTime.Today.AddDays(-1).Ticks.ToString());
        Launch();
        Assert.Equal("Today", Label("Scene/DailyReward/Panel/Day2/lbDay"));
    }

    [Fact]
    public void Options_SoundMusicLanguageAndRestore()
    {
        Launch();
        Click("Scene/Options", "ClickShow");
        Click("Scene/Options", "SoundButton");
        Click("Scene/Options", "MusicButton");
        Assert.False(PersistenData.Sound);
        Assert.Equal("Off", Label("Scene/Options/Panel/lbMusic"));

        Click("Scene/Options", "NextLanguageButton");
        Assert.Equal("Español", Label("Scene/Options/Panel/lbLanguage"));
        Assert.Equal("Tienda", Label("Scene/Language/lbShop"));
        Assert.Equal("No", Label("Scene/Options/Panel/lbSound"));

        Click("Scene/Options", "RestorePurchaseButton");
        Assert.False(PersistenData.checkHasItem("Weapon4"));
    }

    [Fact]
    public void Menu_ExitConfirmsAndQuits_GuidePagesTurn()
    {
        Launch();
        bool quit = false;
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Click("Scene/Menu", "ShowConfirmExit");
        Assert.True(Game.menuUI.confirmExit.activeSelf);
        Click("Scene/Menu", "Exit");
        Application.quitting -= onQuit;
        Assert.True(quit);

        System.IO.StringWriter output = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        Click("Scene/Ingame", "RateNow");
        System.Console.SetOut(console);
        Assert.Contains("play.google.com", output.ToString());

        Click("Scene/Menu", "LoadEndless");
        IngameUI ingame = Game.ingameUI;
        ingame.NextGuide();
        ingame.NextGuide();
        ingame.NextGuide();
        Assert.Equal(ingame.guideObjects[2].gameObject, ingame.center.centeredObject);
        ingame.NextGuide();
        Assert.Equal(ingame.guideObjects[0].gameObject, ingame.center.centeredObject);
        ingame.PrevGuide();
        Assert.Equal(ingame.guideObjects[2].gameObject, ingame.center.centeredObject);
    }

    [Fact]
    public void Effects_ExplosionShakesTheCamera_LaserSight_CleanUp()
    {
        Launch();
        StartEndless();
        Rigidbody camera = Program.Find("Scene/Camera").GetComponent<Rigidbody>();
        Explosion blast = Object.Instantiate(Game.weaponPool[3].grenadePrefab, new Vector3(0, 5, 20), Quaternion.identity).GetComponentInChildren<Explosion>();
        blast.Explode();
        Assert.True(camera.velocity.magnitude > 0);

        Weapon pistol = Game.SpawnWeapon(0, Player, Vector3.zero, true);
        Wait(0.3f);
        LineRenderer beam = pistol.GetComponentInChildren<LineRenderer>();
        Assert.NotEqual(beam.GetPosition(0), beam.GetPosition(1));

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
        Key(KeyCode.O);
        Assert.True(Player.GetComponent<CharacterFighting>().hasWeapon);
        Key(KeyCode.H);
        Assert.All(Game.players.Skip(1), f => Assert.False(f.isAlive));
    }
}
