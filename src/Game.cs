/*
 * Runs a four-character fighting match from the menu through setup, countdown, deaths, waves and
 * the end screen. LoadGameplay or LoadMenu switches the UI. StartNewGame clears old objects,
 * spawns the characters, picks a map through GameSession and starts the weapon-drop loop, and
 * TouchToStartGame then runs the countdown that unfreezes everyone. Each character's death reaches
 * OnStickmanDie, which either ends the match through EndGame or, in endless mode, runs
 * coroNextWave to move the same characters onto the next map. Adventure stars and unlocks are read
 * from and written to PersistenData, against the layout in Storage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-wide controller; Awake stores it in instance, so other scripts reach it through
/// Game.instance.
/// </summary>
public class Game : MonoBehaviour
{
    // Singleton
    public static Game instance;

    #region reference and state
    [Header("Prefabs")]
    public CharacterInformation playerPrefab;

    /// <summary>
    /// SpawnMap matches these prefabs by their id field, not by array index, and GameSession
    /// shuffles those ids.
    /// </summary>
    public Map[] mapPrefabs;
    /// <summary>
    /// SpawnWeapon looks weapons up by id. A random drop picks a number in 0..Length-1, and
    /// SpawnWeapon returns null unless some weapon has that id.
    /// </summary>
    public Weapon[] weaponPool;

    [Header("References")]
    [SerializeField]
    GameSession gameSession;

    /// <summary>
    /// Four slots created in Awake. Index 0 is the character driven by playerController and 1 to 3
    /// are AI opponents; the index also selects the colour, name label, health bar, layer and spawn
    /// position.
    /// </summary>
    public CharacterInformation[] players;

    // Temp
    Map playingMap;

    public Controller playerController;

    /// <summary>
    /// Read in SpawnPlayers to enable or disable the AIController on slots 1 to 3.
    /// </summary>
    public bool AllowComputer;

    /// <summary>
    /// Handles kept so that a restarted countdown, end sequence or wave transition can stop the
    /// previous run first; the end sequence stops spawnWeaponCoro.
    /// </summary>
    Coroutine countCoro;
    Coroutine endgameCoro;
    Coroutine nextGameCoro;
    Coroutine worldFreezeCoro;
    Coroutine spawnWeaponCoro;

    /// <summary>
    /// Recounted on every read by scanning all four slots; OnStickmanDie uses it to test whether at
    /// most one character is left.
    /// </summary>
    int AlivePlayers
    {
        get
        {
            int alive = 0;
            foreach (CharacterInformation player in players)
            {
                if (player.isAlive)
                    alive++;
            }

            return alive;
        }
    }

    public MenuUI menuUI;
    public IngameUI ingameUI;
    public BackpackUI backpackUI;
    
    /// <summary>
    /// Every weapon made through SpawnWeapon, destroyed in bulk by ClearOlds and between waves.
    /// </summary>
    List<Weapon> weaponCreated;
    /// <summary>
    /// Weapons from the latest drop round; the next round destroys the ones that still have no
    /// owner.
    /// </summary>
    List<Weapon> previousSpawn;
    public Transform[] weaponSpawns;
    public Color[] playerColors;
    public Sprite[] bgSprites;
    public UI2DSprite mapBackground;
    public ShopCoinUI shopcoin;
    public bool inGameplay;
    public MenuVisualEffectController visualEffect;
    public DailyMissionController dailyMission;
    public GameLanguguage language;
    #endregion

    public enum GameplayMode
    {
        ADVENTURE, ENDLESS
    }

    public GameplayMode playingMode;

    /// <summary>
    /// Position inside Storage.instance.adventures[adventureID].connectedPrefabID, set by
    /// LoadGameplay and moved forward by NextLevel.
    /// </summary>
    private int adventureID;
    private int levelID;

    public bool isWinAdventureMode;

    /// <summary>
    /// Set in AfterCount and EndGame in adventure mode, so their difference is the fight time
    /// without the countdown.
    /// </summary>
    public float timeStartAdventure;
    public float timeEndAdventure;
    public AdventureUI adventureUI;
    public TweenPosition buttonAdventure, buttonEndless, buttonShop, buttonDailyMisson;
    public TweenPosition settingButton;
    public TweenPosition coinTween;
    public TweenPosition exitTween;
    public TweenScale pauseTweener;
    public GameObject joystickObject;

    /// <summary>
    /// The collections are created here, before Start calls LoadMenu, because ClearOlds iterates
    /// players and weaponCreated.
    /// </summary>
    private void Awake()
    {
        instance = this;

        gameSession = new GameSession();
        players = new CharacterInformation[4];
        weaponCreated = new List<Weapon>();
        previousSpawn = new List<Weapon>();

        shopcoin.ShowCoinTopRight(true);
    }

    void Start()
    {
        Application.targetFrameRate = 60;
        // true makes the menu buttons slide in after a delay.
        LoadMenu(true);

        ShowAdsManager.instance.ShowBanner();
    }

    // Temp
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            // Key H deals 1000 damage to each opponent, credited to the human; key O gives the
            // human a random weapon.
            players[1].GetComponent<CharacterHealth>().TakeDamage(1000f, playerController.info);
            players[2].GetComponent<CharacterHealth>().TakeDamage(1000f, playerController.info);
            players[3].GetComponent<CharacterHealth>().TakeDamage(1000f, playerController.info);
        }

        // Temp
        if (Input.GetKeyDown(KeyCode.O))
        {
            SpawnWeapon(Random.Range(0, weaponPool.Length), playerController.info, Vector3.zero, true);
        }
    }

    /// <summary>
    /// Removes OnStickmanDie from every character that still exists, so their death events no
    /// longer call into this destroyed controller.
    /// </summary>
    void OnDestroy()
    {
        if (players == null)
            return;

        foreach (CharacterInformation player in players)
        {
            if (player != null)
                player.GetComponent<CharacterHealth>().OnStickmanDie -= OnStickmanDie;
        }
    }

    /// <summary>
    /// Stores the mode and adventure position before StartNewGame, which reads them to choose the
    /// map, health values and round title.
    /// </summary>
    public void LoadGameplay(GameplayMode mode, int adventureID, int levelID)
    {
        ShowAdsManager.instance.ShowBanner();

        adventureUI.Hide();

        this.adventureID = adventureID;
        this.levelID = levelID;
        playingMode = mode;
        visualEffect.Hide();

        menuUI.Hide();
        ingameUI.Show();
        StartNewGame();
    }

    public void LoadMenu(bool start)
    {
        mapBackground.sprite2D = bgSprites[1];
        adventureUI.Hide();
        inGameplay = false;
        shopcoin.ShowCoinTopRight(true);
        // Stops every coroutine on this component, including pending wave, end and drop runs,
        // before the characters, weapons and map are destroyed.
        StopAllCoroutines();
        ClearOlds();
        menuUI.Show();
        ingameUI.Hide();
        visualEffect.Show(start);
        // Invoke delays CheckMissions by 0.1 s, so it runs after the rest of this menu setup.
        dailyMission.Invoke("CheckMissions", .1f);
        
        // With start true the button tweens begin 0.5 s later; otherwise they begin at once.
        if (start)
            Invoke("ShowMenuButtons", .5f);
        else
            ShowMenuButtons();
    }

    /// <summary>
    /// Each tween is rewound before it plays, so the slide-in replays from its start position every
    /// time the menu opens.
    /// </summary>
    public void ShowMenuButtons()
    {
        buttonAdventure.ResetToBeginning();
        buttonEndless.ResetToBeginning();
        buttonShop.ResetToBeginning();
        buttonDailyMisson.ResetToBeginning();
        settingButton.ResetToBeginning();
        coinTween.ResetToBeginning();
        exitTween.ResetToBeginning();

        buttonAdventure.PlayForward();
        buttonEndless.PlayForward();
        buttonShop.PlayForward();
        buttonDailyMisson.PlayForward();
        settingButton.PlayForward();
        coinTween.PlayForward();
        exitTween.PlayForward();
    }

    /// <summary>
    /// True if a later level exists in this adventure or a later adventure exists at all; it does
    /// not check unlocks. Example: with 3 adventures, adventureID 2 and levelID 4 of 5 levels, both
    /// 2 &lt; 2 and 4 &lt; 4 are false, so it returns false.
    /// </summary>
    public bool CanHaveNextLevel()
    {
        bool haveNextAdventureLevels = adventureID < Storage.instance.adventures.Count - 1;
        bool haveNextLevel = levelID < Storage.instance.adventures[adventureID].connectedPrefabID.Length - 1;

        if (haveNextAdventureLevels || haveNextLevel)
            return true;

        return false;
    }

    /// <summary>
    /// Finds the following level, wrapping to level 0 of the next adventure after the last level. A
    /// stored star value above -1 counts as unlocked.
    /// </summary>
    public bool IsNextLevelUnlocked()
    {
        int nextLevelID = levelID + 1;
        int nextAdventureID = adventureID;

        if (nextLevelID >= Storage.instance.adventures[adventureID].connectedPrefabID.Length)
        {
            // The last adventure has nothing after it.
            if (nextAdventureID >= Storage.instance.adventures.Count - 1)
                return false;

            nextLevelID = 0;
            nextAdventureID++;

            if (PersistenData.GetAdventureStars(nextAdventureID)[nextLevelID] > -1)
                return true;

            return false;
        }
        else
        {
            if (PersistenData.GetAdventureStars(nextAdventureID)[nextLevelID] > -1)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Saves the stars for the current level, then unlocks the next level by writing 0 stars to it.
    /// Within an adventure the next level always unlocks. Crossing into the next adventure needs
    /// the star total of all adventures to reach that adventure's requiredStars.
    /// </summary>
    public void SetStarAndUnlockNext(int star)
    {
        PersistenData.SetLevelStar(adventureID, levelID, star);

        int nextLevelID = levelID + 1;
        int nextAdventureID = adventureID;

        if (nextLevelID >= Storage.instance.adventures[adventureID].connectedPrefabID.Length)
        {
            if (nextAdventureID >= Storage.instance.adventures.Count - 1)
                return;

            int allstar = 0;

            // Summed after the SetLevelStar call above. Example: counts of 9 and 8 give 17, which
            // meets requiredStars 15 and unlocks level 0 of the next adventure.
            for (int i = 0; i < Storage.instance.adventures.Count; i++)
            {
                allstar += PersistenData.GetAdventureStarCount(i);
            }

            nextLevelID = 0;
            nextAdventureID++;

            Debug.Log("all: " + allstar);
            Debug.Log("req: " + Storage.instance.adventures[nextAdventureID].requiredStars);

            if (allstar >= Storage.instance.adventures[nextAdventureID].requiredStars)
            {
                Debug.Log("unlock!");
                PersistenData.SetLevelStar(nextAdventureID, nextLevelID, 0);
            }
            else
            {
                Debug.Log("notunlocknow!");
            }
        }
        else
        {
            PersistenData.SetLevelStar(nextAdventureID, nextLevelID, 0);
        }
    }

    /// <summary>
    /// Only changes adventureID and levelID; nothing loads until StartNewGame reads them.
    /// </summary>
    public void NextLevel()
    {
        levelID++;

        if (levelID >= Storage.instance.adventures[adventureID].connectedPrefabID.Length)
        {
            if (adventureID >= Storage.instance.adventures.Count - 1)
                return;

            levelID = 0;
            adventureID++;
        }
    }

    /// <summary>
    /// Destroys the characters, every tracked weapon and the map. The players array keeps the
    /// destroyed references until SpawnPlayers overwrites them.
    /// </summary>
    void ClearOlds()
    {
        foreach (CharacterInformation player in players)
        {
            if (player != null && player.gameObject != null)
                Destroy(player.gameObject);
        }

        foreach (Weapon weapon in weaponCreated)
        {
            if (weapon != null && weapon.gameObject != null)
                Destroy(weapon.gameObject);
        }
        weaponCreated.Clear();

        if (playingMap != null && playingMap.gameObject != null)
            Destroy(playingMap.gameObject);
    }

    public void StartNewGame()
    {
        inGameplay = true;
        isWinAdventureMode = false;

        //Init Bag
        List<int> weaponIDs = new List<int>();
        // The backpack lists only weapons whose PrefKey PersistenData reports as owned.
        foreach (Weapon weapon in weaponPool)
        {
            if(PersistenData.checkHasItem(weapon.PrefKey))
            {
                weaponIDs.Add(weapon.id);
            }
        }

        backpackUI.InitBackPack(weaponIDs);

        playerController.gameObject.SetActive(true);

        shopcoin.ShowCoinTopRight(false);

        ClearOlds();

        // Stops coroutines from the previous match (drop loop, wave transition, end sequence)
        // before new ones start.
        StopAllCoroutines();
        ingameUI.ShowPreGame();

        SpawnPlayers();

        // Shuffles the map rotation; in adventure mode the level's connected prefab id then
        // replaces the first map.
        gameSession.ResetSessionData(mapPrefabs);

        if(playingMode == GameplayMode.ADVENTURE)
        {
            gameSession.currentMapID = Storage.instance.adventures[adventureID].connectedPrefabID[levelID];
        }

        // CreateSession creates playingMap, and the spawn positions below come from that map.
        CreateSession();

        // Set Pos
        players[0].tweener.transform.position = playingMap.spawnPosition[0].position;
        players[1].tweener.transform.position = playingMap.spawnPosition[1].position;
        players[2].tweener.transform.position = playingMap.spawnPosition[2].position;
        players[3].tweener.transform.position = playingMap.spawnPosition[3].position;

        ingameUI.ShowPowerUpCount();
        // The drop loop starts now, but allowSpawn stays false until AfterCount, so no weapons
        // fall during the countdown.
        spawnWeaponCoro = StartCoroutine(coroSpawnWeapon(reDropTime));

        allowSpawn = false;
    }

    /// <summary>
    /// Creates four characters from the prefab, subscribes to each one's death event, and ties slot
    /// i to name label i, health bar i and colour i.
    /// </summary>
    void SpawnPlayers()
    {
        for (int i = 0; i < 4; i++)
        {
            players[i] = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            players[i].GetComponent<CharacterHealth>().OnStickmanDie += OnStickmanDie;
            players[i].GetComponent<CharacterHealth>().sprHealthBar = ingameUI.sprHealthBar[i];

            string characterName = string.Empty;
            
            if (i == 0)
                characterName = language.UsingPack["youhere"].Value;
            else
                characterName = language.UsingPack["enemyhere"].Value + " " + (i + 1);

            players[i].name = characterName;

            ingameUI.lbName[i].text = characterName;
            players[i].SetColor(playerColors[i]);
            // The health bar uses the slot colour at alpha 160/255, about 63%.
            ingameUI.sprHealthBar[i].color = new Color(playerColors[i].r, playerColors[i].g, playerColors[i].b, 160f / 255f);
            ingameUI.lbName[i].color = playerColors[i];
        }

        // Each slot gets its own layer, set on every child object as well.
        SetCharacterLayer(players[0].gameObject, 9);
        SetCharacterLayer(players[1].gameObject, 10);
        SetCharacterLayer(players[2].gameObject, 11);
        SetCharacterLayer(players[3].gameObject, 12);

        // Slot 0 is driven by playerController, so its AI is off. Slots 1 to 3 follow
        // AllowComputer and receive the whole array as their enemy list.
        playerController.SetControl(players[0], this);
        players[0].GetComponent<AIController>().enabled = false;

        players[1].GetComponent<AIController>().enabled = AllowComputer;
        players[1].GetComponent<AIController>().RegisterEnemies(players);
        players[2].GetComponent<AIController>().enabled = AllowComputer;
        players[2].GetComponent<AIController>().RegisterEnemies(players);
        players[3].GetComponent<AIController>().enabled = AllowComputer;
        players[3].GetComponent<AIController>().RegisterEnemies(players);
        players[0].GetComponent<CharacterHealth>().damageReduceMultiplier = .75f;

        if (playingMode == GameplayMode.ENDLESS)
        {
            players[0].GetComponent<CharacterHealth>().SetMaxHealth(480f);
            players[1].GetComponent<CharacterHealth>().SetMaxHealth(300f);
            players[2].GetComponent<CharacterHealth>().SetMaxHealth(300f);
            players[3].GetComponent<CharacterHealth>().SetMaxHealth(300f);
        }

        else if (playingMode == GameplayMode.ADVENTURE)
        {
            players[0].GetComponent<CharacterHealth>().SetMaxHealth(350f);
            // Opponents gain 15 health per adventure index: adventure 0 gives 200 and adventure 3
            // gives 245.
            players[1].GetComponent<CharacterHealth>().SetMaxHealth(200f + adventureID * 15);
            players[2].GetComponent<CharacterHealth>().SetMaxHealth(200f + adventureID * 15);
            players[3].GetComponent<CharacterHealth>().SetMaxHealth(200f + adventureID * 15);
        }
    }

    /// <summary>
    /// Sets the layer on the object and then, depth first, on every descendant. LayerMask converts
    /// to and from int here, so callers pass a layer number, not a bit mask.
    /// </summary>
    public void SetCharacterLayer(GameObject targetObject, LayerMask layerMask)
    {
        targetObject.layer = layerMask;

        if (targetObject.transform.childCount > 0)
        {
            for (int i = 0; i < targetObject.transform.childCount; i++)
            {
                SetCharacterLayer(targetObject.transform.GetChild(i).gameObject, layerMask);
            }
        }
    }

    /// <summary>
    /// Instantiates the pool entry whose id equals weaponID. It hands the weapon to holder, or with
    /// no holder spins it as a free drop. Each weapon made here goes into weaponCreated; with no
    /// matching id it returns null.
    /// </summary>
    public Weapon SpawnWeapon(int weaponID, CharacterInformation holder, Vector3 position, bool forcePick)
    {
        for (int i = 0; i < weaponPool.Length; i++)
        {
            if (weaponPool[i].id == weaponID)
            {
                Weapon weapon = Instantiate(weaponPool[i], position, Quaternion.Euler(0, 90, 0));

                if (holder != null)
                {
                    holder.GetComponent<CharacterFighting>().PickupWeapon(weapon, forcePick);
                }
                else
                {
                    // Set initial spin for drop weapon
                    weapon.body.AddTorque(Vector3.right * 1000000f, ForceMode.Acceleration);
                }
                
                weaponCreated.Add(weapon);
                return weapon;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the existing characters, so SpawnPlayers must run before the first call. StartNewGame
    /// and coroNextWave both call it.
    /// </summary>
    void CreateSession()
    {
        players[0].GetComponent<CharacterHealth>().Respawn();
        players[1].GetComponent<CharacterHealth>().Respawn();
        players[2].GetComponent<CharacterHealth>().Respawn();
        players[3].GetComponent<CharacterHealth>().Respawn();

        players[1].GetComponent<AIController>().ResetDelay();
        players[2].GetComponent<AIController>().ResetDelay();
        players[3].GetComponent<AIController>().ResetDelay();

        if (playingMode == GameplayMode.ADVENTURE)
        {
            string adName = language.UsingPack["adventure" + adventureID].Value;
            // The level label counts from 1: levelID 0 shows as level 1.
            string adLevel = language.UsingPack["level"].Value + " " + (levelID + 1);

            ingameUI.lbWaveName.text = adName + "-" + adLevel;
        }
        else if (playingMode == GameplayMode.ENDLESS)
        {
            // The wave number is sessionCount + 1, so the first wave shows 1.
            ingameUI.lbWaveName.text = language.UsingPack["wavethis"].Value + (gameSession.sessionCount + 1);
        }

        // The controller stays hidden until AfterCount shows it.
        playerController.HideController();

        SpawnMap(gameSession.currentMapID);
    }

    /// <summary>
    /// Destroys the current map and instantiates the prefab whose id matches
    /// gameSession.currentMapID. The background sprite follows that map's backgroundID.
    /// </summary>
    void SpawnMap(int mapID)
    {
        if (playingMap != null)
            Destroy(playingMap.gameObject);

        foreach (Map map in mapPrefabs)
        {
            if (map.id == gameSession.currentMapID)
            {
                playingMap = Instantiate(map, Vector3.zero, Quaternion.identity);

                mapBackground.sprite2D = bgSprites[playingMap.backgroundID];
            }
        }
    }

    /// <summary>
    /// Shows 3, 2, 1 and then the fight text, waitTime apart; 0.5 s later AfterCount unfreezes
    /// everyone. With waitTime 0.75 the whole count takes 2.75 s.
    /// </summary>
    IEnumerator coroCount(float waitTime)
    {
        ingameUI.ShowTime("3", .5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime("2", .5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime("1", .5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime(language.UsingPack["fight"].Value, .5f);
        yield return new WaitForSeconds(.5f);
        AfterCount();
        ingameUI.ShowTime(string.Empty, .5f);
    }

    void AfterCount()
    {
        players[0].DeFreeze();
        players[1].DeFreeze();
        players[2].DeFreeze();
        players[3].DeFreeze();

        // The equipped weapon is given only while the human's waves counter is 0. coroNextWave
        // increments that counter, so later waves start without it.
        if(PersistenData.UsingWeapon != -1 && playerController.info.waves == 0)
        {
            SpawnWeapon(PersistenData.UsingWeapon, players[0], Vector3.zero, true);
        }

        playerController.ShowController();

        // Opens weapon drops and zeroes the timer, so the first drop round runs on the loop's next
        // pass.
        allowSpawn = true;
        sinceSpawnWeapon = 0;

        if (playingMode == GameplayMode.ADVENTURE)
        {
            timeStartAdventure = Time.time;
        }
    }

    void OnStickmanDie(CharacterInformation caller, CharacterInformation attacker)
    {
        // Count Kill missions
        if (attacker != null && attacker != caller && attacker == playerController.info)
            dailyMission.AddMissionProgress(MissionType.Kill, 1);

        // Adventure: the human's death loses the match. Any other death wins it once at most one
        // character is alive and that one is the human.
        if (playingMode == GameplayMode.ADVENTURE)
        {
            if (caller == playerController.info)
            {
                isWinAdventureMode = false;
                EndGame();
                return;
            }
            else
            {
                if ((AlivePlayers <= 1) && (playerController.info.isAlive == true))
                {
                    isWinAdventureMode = true;
                    EndGame();
                }
            }
        }
        else if (playingMode == GameplayMode.ENDLESS)
        {
            if (caller == playerController.info)
            {
                EndGame();
                return;
            }

            // Endless: when the human is the last one standing, the next wave starts. A pending
            // transition is restarted rather than run twice.
            if (AlivePlayers <= 1 && playerController.info.isAlive == true)
            {
                // Next game
                if (nextGameCoro != null)
                    StopCoroutine(nextGameCoro);

                nextGameCoro = StartCoroutine(coroNextWave());
            }
        }
    }

    void EndGame()
    {
        if (playingMode ==  GameplayMode.ADVENTURE)
        {
            timeEndAdventure = Time.time;

            //Disable win animation
            playerController.info.GetComponent<CharacterHealth>().EndingGame = true;
        }

        // Restarting keeps a single end sequence when several deaths arrive.
        if (endgameCoro != null)
            StopCoroutine(endgameCoro);

        endgameCoro = StartCoroutine(coroEndgame());
    }

    /// <summary>
    /// Shows the result, stops weapon drops, removes all bullets and disables the controller. After
    /// 2.5 s it may show an interstitial ad, then the post-game screen.
    /// </summary>
    IEnumerator coroEndgame()
    {
        if(playingMode == GameplayMode.ADVENTURE)
        {
            if (isWinAdventureMode)
                ingameUI.ShowTime(language.UsingPack["youwin"].Value, 3);
            else
                ingameUI.ShowTime(language.UsingPack["youloose"].Value, 3);
        }
        else if(playingMode == GameplayMode.ENDLESS)
        {
            ingameUI.ShowTime(language.UsingPack["gameover"].Value, 3);
        }

        // Do not spawn weapon any more.
        if (spawnWeaponCoro != null)
            StopCoroutine(spawnWeaponCoro);

        // BOMB CLEAN
        Bullet[] bullets = FindObjectsOfType<Bullet>();
        foreach (Bullet bullet in bullets)
        {
            if (bullet != null && bullet.gameObject != null)
                Destroy(bullet.gameObject);
        }

        playerController.gameObject.SetActive(false);

        yield return new WaitForSeconds(2.5f);

        // Show interstitial Ads!
        if (Time.time - lastTimeShowAds >= 60)
        {
            // Reached only once 60 s have passed since lastTimeShowAds. Because that starts at 15,
            // the first ad needs Time.time of 75 or more.
            lastTimeShowAds = Time.time;
            ShowAdsManager.instance.ShowIronSourceInterstitial();
        }

        ingameUI.ShowTime(string.Empty, .5f);
        ingameUI.ShowPostGame();

        shopcoin.ShowCoinTopRight(true);
        inGameplay = false;
    }

    IEnumerator coroNextWave()
    {
        // Count cleared wave missions
        dailyMission.AddMissionProgress(MissionType.ClearWave, 1);

        // Picks one of six wave-complete phrases, keys donewavecall0 to donewavecall5.
        ingameUI.ShowTime(language.UsingPack["donewavecall" + Random.Range(0, 6)].Value, .5f);

        // First, slow down for effects...
        Time.timeScale = .5f;
        // fixedDeltaTime scales with timeScale, so physics keeps about 60 steps per real second
        // during the slow motion: 0.5/60 gives about 0.0083 s.
        Time.fixedDeltaTime = Time.timeScale / 60f;

        playerController.info.waves++;
        allowSpawn = false;

        // A realtime wait, because scaled time runs at half speed here and a scaled 1 s would last
        // 2 s.
        yield return new WaitForSecondsRealtime(1f);

        Time.timeScale = 1f;
        Time.fixedDeltaTime = Time.timeScale / 60f;

        // Clear bullet
        Bullet[] bullets = FindObjectsOfType<Bullet>();
        foreach (Bullet bullet in bullets)
        {
            if (bullet != null && bullet.gameObject != null)
                Destroy(bullet.gameObject);
        }

        // Each character drops its weapon and Freeze is called on it; AfterCount calls DeFreeze
        // after the next countdown.
        foreach (CharacterInformation player in players)
        {
            player.GetComponent<CharacterFighting>().DropWeapon();
            player.Freeze(false);
        }

        foreach (Weapon weapon in weaponCreated)
        {
            if (weapon != null && weapon.gameObject != null)
                Destroy(weapon.gameObject);
        }
        weaponCreated.Clear();

        // Reset processing
        ingameUI.ShowTime(string.Empty, .5f);
        // Moves the map rotation forward before CreateSession spawns the new map.
        gameSession.NextSession();

        // Detach map
        CreateSession();
        // The new map starts 100 units back on z and tweens to the origin.
        playingMap.tweener.transform.position = new Vector3(0, 0, -100f);
        playingMap.tweener.from = playingMap.tweener.transform.localPosition;
        playingMap.tweener.to = Vector3.zero;

        playingMap.tweener.ResetToBeginning();
        playingMap.tweener.PlayForward();

        for (int i = 0; i < players.Length; i++)
        {
            players[i].tweener.from = players[i].tweener.transform.localPosition;
            // Each character tweens to its slot's spawn point, offset by its main rig's local
            // position.
            players[i].tweener.to = playingMap.spawnPosition[i].position - players[i].mainRig.transform.localPosition;

            players[i].tweener.ResetToBeginning();
            players[i].tweener.PlayForward();
        }

        // After 0.8 s of tweens the backpack is rebuilt and the countdown runs again.
        yield return new WaitForSeconds(.8f);

        //Init Bag
        List<int> weaponIDs = new List<int>();
        foreach (Weapon weapon in weaponPool)
        {
            if (PersistenData.checkHasItem(weapon.PrefKey))
            {
                weaponIDs.Add(weapon.id);
            }
        }

        backpackUI.InitBackPack(weaponIDs);

        if (countCoro != null)
            StopCoroutine(countCoro);

        countCoro = StartCoroutine(coroCount(.75f));
        yield break;
    }

    /// <summary>
    /// Restarts the countdown if one is already running, so only one countdown runs at a time.
    /// </summary>
    public void TouchToStartGame()
    {
        ingameUI.ShowInplay();

        if (countCoro != null)
            StopCoroutine(countCoro);

        countCoro = StartCoroutine(coroCount(.75f));
    }

    public void PauseGame()
    {
        // timeScale 0 stops scaled time, so physics and waits on scaled seconds halt until
        // ResumeGame sets it back to 1.
        Time.timeScale = 0.0f;

        ingameUI.ShowPausePanel();

        pauseTweener.ResetToBeginning();
        pauseTweener.PlayForward();

        joystickObject.SetActive(false);
    }

    public void ResumeGame()
    {
        Time.timeScale = 1.0f;

        ingameUI.HidePausePanel();

        joystickObject.SetActive(true);
    }

    /// <summary>
    /// Runs for the whole match and checks once per physics step. When the timer reaches zero and
    /// drops are allowed, it resets the timer to delayTime, removes last round's unclaimed weapons
    /// and drops a random weapon at each spawn point. With reDropTime 18, a round runs every 18 s
    /// of play.
    /// </summary>
    IEnumerator coroSpawnWeapon(float delayTime)
    {
        while (true)
        {
            if (sinceSpawnWeapon <= 0 && allowSpawn)
            {
                sinceSpawnWeapon = delayTime;

                // Clear previous
                foreach (Weapon weapon in previousSpawn)
                {
                    // Only unowned weapons are destroyed; weapons that were picked up stay with
                    // their holders.
                    if (weapon != null && weapon.owner == null)
                    {
                        Destroy(weapon.gameObject);
                        weaponCreated.Remove(weapon);
                    }
                }
                previousSpawn.Clear();

                foreach (Transform spawnPoint in weaponSpawns)
                {
                    Weapon createdWeapon = SpawnWeapon(Random.Range(0, weaponPool.Length), null, spawnPoint.position, false);
                    weaponCreated.Add(createdWeapon);
                    previousSpawn.Add(createdWeapon);
                }
            }

            sinceSpawnWeapon -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    #region Respawn weapon
    public float reDropTime = 18;

    /// <summary>
    /// Seconds left until the next drop round; AfterCount sets it to 0.
    /// </summary>
    float sinceSpawnWeapon;
    /// <summary>
    /// Gate for the drop loop: false during the countdown and wave transitions, true after
    /// AfterCount.
    /// </summary>
    bool allowSpawn;
    #endregion

    #region Show ads
    /// <summary>
    /// Time.time of the last interstitial ad; the starting value 15 pushes the first ad later.
    /// </summary>
    public float lastTimeShowAds = 15;
    #endregion
}

/// <summary>
/// Map rotation for a run: a shuffled list of map ids, taken from the front and cycled to the back.
/// </summary>
[System.Serializable]
public class GameSession
{
    public int currentMapID;
    public int sessionCount;
    public List<int> availableMapIDs;

    public GameSession()
    {
        availableMapIDs = new List<int>();
    }

    /// <summary>
    /// Refills the list with every prefab ID and shuffles it in place.
    /// </summary>
    public void ResetSessionData(Map[] pool)
    {
        availableMapIDs.Clear();
        foreach (Map map in pool)
        {
            availableMapIDs.Add(map.id);
        }

        // Fisher–Yates shuffle: for n from Count-1 down to 1, swap index n with a random index in
        // 0..n. The int Random.Range excludes its maximum, hence n + 1.
        int n = availableMapIDs.Count;
        while (n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);
            int value = availableMapIDs[k];
            availableMapIDs[k] = availableMapIDs[n];
            availableMapIDs[n] = value;
        }

        // The first map is taken right after the shuffle; sessionCount 0 is wave 1.
        currentMapID = GetNextMap();
        sessionCount = 0;
    }

    public void NextSession()
    {
        sessionCount++;
        currentMapID = GetNextMap();
    }

    /// <summary>
    /// Takes the first id and moves it to the end, so after a full cycle the ids repeat in the same
    /// order. Example: [4,1,3] returns 4 and leaves [1,3,4]. An empty list throws.
    /// </summary>
    private int GetNextMap()
    {
        int result = availableMapIDs[0];

        availableMapIDs.Remove(result);
        availableMapIDs.Add(result);

        return result;
    }
}
