/*
 * These tests drive the game through the shared GameTest helpers, such as Launch, StartEndless,
 * Wait, Key and Click, and check one rule per test against saved data, UI labels and object state.
 * Each test begins with Launch, and most then start a match before changing counters or spawning
 * objects by hand. FreezeRivals lets a test act on the other fighters without them moving. Wait
 * gives spawned bullets, explosions and destroyed objects time to show up or disappear before the
 * asserts run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, related cases grouped.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Freezes every character after the first entry of Game.players, so targets and crates stay
    /// where the test put them.
    /// </summary>
    static void FreezeRivals()
    {
        foreach (CharacterInformation rival in Game.players.Skip(1))
            rival.Freeze(true);
    }

    [Fact]
    public void EndlessScore_KillsHeadshotsAndWaves_ThirdOfItInCoins()
    {
        Launch();
        StartEndless();
        Player.kills = 10;
        Player.headShots = 3;
        Player.waves = 2;
        // With 10 kills, 3 headshots and 2 waves the total shown is 2030. A third of that is
        // 676.67, and the coins saved are 677.
        Game.ingameUI.ShowPostGame();
        Assert.Equal("2030", Game.ingameUI.lbTotalScore.text);
        Assert.Equal(677, PersistenData.Coin);
        Assert.True(Game.ingameUI.x2CoinButton.activeSelf);

        // When all three counters are zero, the post-game screen no longer offers doubled coins.
        Player.kills = Player.headShots = Player.waves = 0;
        Game.ingameUI.ShowPostGame();
        Assert.False(Game.ingameUI.x2CoinButton.activeSelf);
    }

    /// <summary>
    /// Four kills give 200 coins. The rest is the time bonus: 100 at 10 seconds, 67 at 20 and 33 at
    /// 25. A loss gives no coins, no stars and no doubling button.
    /// </summary>
    [Theory]
    [InlineData(true, 10f, 300)]
    [InlineData(true, 20f, 267)]
    [InlineData(true, 25f, 233)]
    [InlineData(false, 10f, 0)]
    public void AdventureCoins_FiftyAKillAndATimeBonus_NothingOnALoss(bool win, float seconds, int coins)
    {
        Launch();
        Game.LoadGameplay(Game.GameplayMode.ADVENTURE, 0, 0);
        Player.kills = 4;
        Game.isWinAdventureMode = win;
        // The elapsed time is timeEndAdventure minus timeStartAdventure, so starting at zero makes
        // it equal to seconds.
        Game.timeStartAdventure = 0;
        Game.timeEndAdventure = seconds;
        Game.ingameUI.ShowPostGame();
        Assert.Equal(coins, PersistenData.Coin);
        Assert.Equal(win ? 4 : 0, PersistenData.GetAdventureStars(0)[0]);
        Assert.Equal(win, Game.ingameUI.x2CoinButtonA.activeSelf);
    }

    [Fact]
    public void Stars_UnlockTheNextLevel_AndTheNextAdventureOnlyWithEnoughStars()
    {
        Launch();
        Game.LoadGameplay(Game.GameplayMode.ADVENTURE, 0, 0);
        Game.SetStarAndUnlockNext(1);
        // A star count of -1 means a level is locked and 0 means it is unlocked with no stars. One
        // star on level 0 opens level 1 but leaves level 2 locked.
        Assert.Equal(new[] { 1, 0, -1 }, PersistenData.GetAdventureStars(0));

        Game.LoadGameplay(Game.GameplayMode.ADVENTURE, 0, 2);
        // One star on the last level of adventure 0 is not enough to open adventure 1, whose first
        // level stays at -1.
        Game.SetStarAndUnlockNext(1);
        Assert.False(Game.IsNextLevelUnlocked());
        Assert.Equal(-1, PersistenData.GetAdventureStars(1)[0]);

        Game.SetStarAndUnlockNext(2);
        Assert.True(Game.IsNextLevelUnlocked());
        // After two stars, the next level is the first level of adventure 1.
        Game.NextLevel();
        Game.StartNewGame();
        Assert.Equal("Desert-Level 1", Game.ingameUI.lbWaveName.text);

        Game.LoadGameplay(Game.GameplayMode.ADVENTURE, 0, 0);
        // Replaying level 0 for zero stars keeps the earlier single star.
        Game.SetStarAndUnlockNext(0);
        Assert.Equal(1, PersistenData.GetAdventureStars(0)[0]);
        Game.LoadGameplay(Game.GameplayMode.ADVENTURE, 1, 2);
        // Level 2 of adventure 1 has no next level at all.
        Assert.False(Game.CanHaveNextLevel());
        Assert.False(Game.IsNextLevelUnlocked());
    }

    [Fact]
    public void WeaponLevel_ClampedToNine_RaisesMaxAmmo()
    {
        Launch();
        Weapon pistol = Storage.instance.weapons[0];
        // Levels above nine are stored as nine, so max ammo is 12 + 9 × 4 = 48.
        pistol.Level = 12;
        Assert.Equal(9, pistol.Level);
        Assert.Equal(12 + 9 * 4, pistol.MaxAmmo);
        // A negative level gives the base 12, the same as level zero. Setting the level never
        // marks the weapon as owned.
        pistol.Level = -3;
        Assert.Equal(12, pistol.MaxAmmo);
        Assert.False(PersistenData.checkHasItem(pistol.PrefKey));
    }

    /// <summary>
    /// Each case gives the shots a weapon id allows and the bullets those shots create. Id 1 makes
    /// 5 per shot (60 / 12) and id 2 makes 3 per shot (12 / 4).
    /// </summary>
    [Theory]
    [InlineData(0, 12, 12)]
    [InlineData(1, 12, 60)]
    [InlineData(2, 4, 12)]
    [InlineData(3, 12, 12)]
    [InlineData(4, 12, 12)]
    public void AttackTypes_SpendTheirAmmo_AndTheEmptyWeaponIsDropped(int id, int shots, int projectiles)
    {
        Launch();
        StartEndless();
        FreezeRivals();
        Weapon weapon = Game.SpawnWeapon(id, Player, Vector3.zero, true);
        Wait(0.3f);
        int fired = 0, made = 0;
        // Firing stops once the emptied weapon leaves the player. The limit of 100 ends the loop
        // if it never does.
        while (weapon.owner == Player && fired < 100)
        {
            // Only new Bullet objects are counted, by taking away those that existed before each
            // shot.
            Bullet[] before = Object.FindObjectsOfType<Bullet>();
            if (weapon.Shoot(Game.players[1].mainRig.position))
                fired++;
            Wait(0.3f);
            made += Object.FindObjectsOfType<Bullet>().Except(before).Count();
        }
        Assert.Equal(shots, fired);
        Assert.Equal(projectiles, made);
        Assert.False(Player.GetComponent<CharacterFighting>().hasWeapon);
        // A second after being dropped, the empty weapon has been destroyed.
        Wait(1);
        Assert.True(weapon == null);
    }

    [Fact]
    public void Damage_ReducedForThePlayer_RefusedWhenDeadOrTheMatchIsDecided_NoKillForOneself()
    {
        Launch();
        StartEndless();
        CharacterHealth health = Player.GetComponent<CharacterHealth>();
        // 100 damage from a rival costs the player 75 on a 480 scale.
        health.TakeDamage(100, Game.players[1]);
        Assert.Equal(1 - 75f / 480f, Health(Player), 4);

        CharacterInformation rival = Game.players[2];
        // A character that damages itself gets no kill. Hitting the rival after it is already dead
        // gives the player no kill either.
        rival.GetComponent<CharacterHealth>().TakeDamage(1000, rival);
        Assert.Equal(0, rival.kills);
        rival.GetComponent<CharacterHealth>().TakeDamage(1000, Player);
        Assert.Equal(0, Player.kills);

        // With EndingGame set, new damage is refused and the health stays as it was.
        health.EndingGame = true;
        health.TakeDamage(100, Game.players[1]);
        Assert.Equal(1 - 75f / 480f, Health(Player), 4);
    }

    [Fact]
    public void Explosion_FallsOffWithDistance_AndSetsOffCrates()
    {
        Launch();
        StartEndless();
        FreezeRivals();
        CharacterInformation rival = Game.players[1];
        Explosion blast = Object.Instantiate(Game.weaponPool[3].grenadePrefab, Vector3.zero, Quaternion.identity).GetComponentInChildren<Explosion>();
        // The blast sits half a unit above the rival's second child, inside the radius of 1, and
        // takes 80 out of 300.
        blast.transform.position = rival.transform.GetChild(1).position + Vector3.up * 0.5f;
        blast.radius = 1;
        blast.SetDamager(Player, 80);
        blast.Explode();
        Assert.Equal(1 - 80f / 300f, Health(rival), 4);

        // The map is placed 100 units away so its crate is far from the first blast.
        Map map = Object.Instantiate(Game.mapPrefabs[2], new Vector3(0, 0, 100), Quaternion.identity);
        Wait(0.1f);
        BombCrate crate = map.GetComponentInChildren<BombCrate>();
        // The copy keeps the damager and radius set above. Placed one unit over the crate, it
        // destroys the crate within 0.1 seconds.
        Explosion second = Object.Instantiate(blast, crate.transform.position + Vector3.up, Quaternion.identity);
        second.Explode();
        Wait(0.1f);
        Assert.True(crate == null);
    }

    [Fact]
    public void PowerUps_WithoutStock_HaveNoSlotAndDoNothing()
    {
        Launch();
        StartEndless();
        // With no stock, the first power-up slot is not shown. Using either power-up freezes no
        // one and leaves both counts at zero.
        NotShown(Inplay + "gridPowerUps/PowerUp0");
        Game.playerController.UseFreezePowerUp();
        Game.playerController.UseHealthPowerUp();
        Assert.DoesNotContain(Game.players, f => f.freeze);
        Assert.Equal(0, PersistenData.FreezePowerUps);
        Assert.Equal(0, PersistenData.HealPowerUps);
    }

    [Fact]
    public void Fighting_AHeldWeaponIsKeptUnlessForced_AFrozenFighterNeitherMovesNorAttacks()
    {
        Launch();
        StartEndless();
        CharacterFighting fighting = Player.GetComponent<CharacterFighting>();
        Weapon first = Game.SpawnWeapon(0, Player, Vector3.zero, true);
        Weapon second = Game.SpawnWeapon(1, null, new Vector3(0, 50, 0), false);
        // Without force, picking up a second weapon keeps the one already held and leaves the new
        // one unowned. With force, the old weapon is dropped.
        fighting.PickupWeapon(second, false);
        Assert.Equal(Player, first.owner);
        Assert.Null(second.owner);
        fighting.PickupWeapon(second, true);
        Assert.Null(first.owner);
        Assert.Equal(Player, second.owner);

        fighting.DropWeapon();
        // The player is frozen with empty hands and no velocity. The K and A presses then change
        // neither the rival's health nor the player's velocity.
        Player.Freeze(true);
        Player.mainRig.velocity = Vector3.zero;
        float before = Health(Game.players[1]);
        Key(KeyCode.K, 0.2f);
        Key(KeyCode.A, 0.2f);
        Assert.Equal(before, Health(Game.players[1]));
        Assert.Equal(Vector3.zero, Player.mainRig.velocity);
    }

    [Fact]
    public void Missions_NotCollectedBeforeDone_RedrawnOnANewDay()
    {
        Launch();
        Mission mission = Game.dailyMission.todayMissions[0];
        // Progress of 1 does not complete the mission, so pressing its button pays no coins.
        Game.dailyMission.AddMissionProgress(mission.type, 1);
        Click(Menu + "Missions");
        Click("Scene/Missions/Panel/Mission0/sprButton");
        Assert.Equal(0, PersistenData.Coin);

        // A past MissionDay makes the next Launch draw new missions, starting at zero progress.
        PlayerPrefs.SetString("MissionDay", "2000-01-01");
        Launch();
        Assert.Equal(0, Game.dailyMission.todayMissions[0].CurrentProgress);
    }

    [Fact]
    public void DailyReward_AfterTheSeventhDayStartsOver()
    {
        // Progress 6 is the seventh day. With the last claim dated yesterday in ticks, Day1 is
        // shown as Today, the claim pays 50 coins, and progress starts over at 0.
        PersistenData.SaveRewardProgress(6);
        PlayerPrefs.SetString("DailyRewardDay", System.DateTime.Today.AddDays(-1).Ticks.ToString());
        Launch();
        Assert.Equal("Today", Label("Scene/DailyReward/Panel/Day1/lbDay"));
        Click("Scene/DailyReward/Panel/Claim");
        Assert.Equal(50, PersistenData.Coin);
        Assert.Equal(0, PersistenData.DailyRewardProgress);
    }

    [Fact]
    public void Language_WrapsAroundBothWays()
    {
        Launch();
        Click(Menu + "Options");
        // From language 0, Prev wraps to 1 and Next wraps back to 0, which restores the "Shop"
        // label.
        Click("Scene/Options/Panel/Prev");
        Assert.Equal(1, PersistenData.Language);
        Click("Scene/Options/Panel/Next");
        Assert.Equal(0, PersistenData.Language);
        Assert.Equal("Shop", Label(Menu + "Shop/lbShop"));
    }

    [Fact]
    public void Store_AnswersUnpaid_UnlessTheTestPays()
    {
        Launch();
        IAPManager store = Program.Find("Scene/Store").GetComponent<IAPManager>();
        Click(Menu + "Shop");
        // The fifth shop item offers only the in-app button. Clicking it without a test payment
        // unlocks nothing.
        Click(Shop + "grid/ShopItem(Clone)[4]");
        NotShown(Shop + "groupBuy/gridBuy/buttonCoin");
        Click(Shop + "groupBuy/gridBuy/buttonInapp");
        Assert.False(PersistenData.checkHasItem("Weapon4"));
        Assert.Equal("Not Unlocked", Label(Shop + "groupWeapon/lbLevel"));

        // Paid after a switch to the power-ups tab, the weapon is unlocked and no power-up added.
        Click(Shop + "sprButtonPowerUps");
        store.PayForTest("weapon4");
        Assert.True(PersistenData.checkHasItem("Weapon4"));
        Assert.Equal(0, PersistenData.HealPowerUps);
        // Together, the pack and the unknown id leave exactly 4500 coins.
        store.PayForTest("coinpack2");
        store.PayForTest("unknown");
        Assert.Equal(4500, PersistenData.Coin);
    }

    [Fact]
    public void CameraShake_IgnoredWhileTheMenuBackgroundShows()
    {
        Launch();
        Rigidbody camera = Program.Find("Scene/Camera").GetComponent<Rigidbody>();
        // While the menu background shows, a shake does not move the camera body.
        CameraShakeController.Instance.AddShake(Vector3.up * 4);
        Assert.Equal(Vector3.zero, camera.velocity);
    }

    [Fact]
    public void Waves_VisitEveryMapBeforeOneComesBack()
    {
        Launch();
        StartEndless();
        var seen = new System.Collections.Generic.HashSet<Map>();
        for (int wave = 0; wave < 3; wave++)
        {
            // Single also checks that only one map exists at a time. Pressing H and waiting 5
            // seconds moves on to the next wave.
            seen.Add(Object.FindObjectsOfType<Map>().Single());
            Key(KeyCode.H);
            Wait(5);
        }
        // Three waves show three different map ids.
        Assert.Equal(3, seen.Select(m => m.id).Distinct().Count());
    }
}
