/*
 * Drives the in-game screens by switching between the pre-game, in-play and post-game panels.
 * Pre-game opens on the how-to-play guide. ShowSelectWeapon then lists the owned weapons or, when
 * there are none, starts play directly, and StartPlayGame clears that list. Post-game scores
 * adventure and endless runs differently, credits the coins at once and keeps the amount for the
 * doubling button. The class also shows power-up counts and the sound and music states on the
 * pause panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngameUI : GameUI
{
    public Game game;
    public GameObject panelPregame, panelInplay, panelPostGame, panelHowToPlay, panelSelectWeapon, x2CoinButton;
    public UILabel lbMapName, lbWaveName, lbTime;
    public UICenterOnChild center;
    /// <summary>
    /// These are the how-to-play pages that NextGuide and PrevGuide step through.
    /// </summary>
    public Transform[] guideObjects;
    public UIScrollView scrView;
    public UIGrid grid;
    public SelectWeaponPrefab selectWeaponPrefab;
    public UILabel lbKill, lbHeadShot, lbWaves, lbTotalScore, lbCoin;
    //Adventure Mode
    public UILabel lbKillA, lbTimeA, lbCoinA, lbWinOrLoose;
    /// <summary>
    /// Coins from the last finished round, kept so that x2Coin can pass the same amount on.
    /// </summary>
    int currentCoinEarned;
    public GameObject panelAdventure, panelEndless, buttonNextLevelA, x2CoinButtonA;
    public TweenScale howtoplayTweener, selectWeaponTweener;
    public UITweener[] tweenItems;
    [SerializeField]
    List<SelectWeaponPrefab> currentListing;
    public void ShowPlayingInfo(string mapName, int waveCount)
    {
        lbMapName.text = mapName;
        lbWaveName.text = "Wave " + waveCount;
    }
    public void ShowPreGame()
    {
        panelPregame.SetActive(true);
        panelInplay.SetActive(false);
        panelPostGame.SetActive(false);
        ShowHowToPlay();
    }
    public void ShowInplay()
    {
        panelPregame.SetActive(false);
        panelInplay.SetActive(true);
        panelPostGame.SetActive(false);
    }
    public void ShowPostGame()
    {
        panelPregame.SetActive(false);
        panelInplay.SetActive(false);
        panelPostGame.SetActive(true);
        // Stats are read from the player's character information at the moment post-game opens.
        ShowGameStats(game.playerController.info);
    }
    void ShowGameStats(CharacterInformation info)
    {
        // A mode other than these two shows neither stats panel, but the tweens below still play.
        if (game.playingMode == Game.GameplayMode.ADVENTURE)
        {
            panelAdventure.SetActive(true);
            panelEndless.SetActive(false);
            
            // Log kill event
            Firebase.Analytics.FirebaseAnalytics.LogEvent("user_gameplay", "adventure_game_kill", info.kills);
            
            lbWinOrLoose.text = game.isWinAdventureMode ? game.language.UsingPack["youwin"].Value : game.language.UsingPack["youloose"].Value;
            lbKillA.text = info.kills + "";
            // Elapsed round time in seconds, taken from the stored start and end times.
            float time = game.timeEndAdventure - game.timeStartAdventure;
            lbTimeA.text = time.ToString("0.0") + "s";
            if (game.isWinAdventureMode)
            {
                // Worked example: 4 kills in 12 s gives 4*50 = 200, plus a 100 bonus, for 300
                // coins.
                currentCoinEarned = info.kills * 50;
                if (time <= 15)
                {
                    currentCoinEarned += 100;
                }
                else
                {
                    // The bonus falls from 100 at 15 s to 0 at 30 s. For example, 25 s gives 1 -
                    // 10/15 = 0.33, so 33.
                    float remainWaveTime = Mathf.Clamp(time - 15, 0, 15);
                    currentCoinEarned += Mathf.RoundToInt((1 - remainWaveTime / 15) * 100);
                }
            }
            else
            {
                // A lost adventure earns nothing, which also hides the doubling button.
                currentCoinEarned = 0;
            }
            lbCoinA.text = currentCoinEarned + "";
            // Coins are credited as soon as the stats show, whether or not the player later
            // doubles them.
            PersistenData.Coin += currentCoinEarned;
            x2CoinButtonA.SetActive(currentCoinEarned > 0);
            if (game.isWinAdventureMode)
            {
                // Stars and unlocks are updated before the next-level button checks the next
                // level, so a win can reveal that button at once.
                game.SetStarAndUnlockNext(info.kills);
            }
            // After a loss the button still shows if the next level was already open.
            buttonNextLevelA.SetActive(game.IsNextLevelUnlocked());
        }
        else if (game.playingMode == Game.GameplayMode.ENDLESS)
        {
            panelAdventure.SetActive(false);
            panelEndless.SetActive(true);
            
            // For example, 10 kills, 4 headshots and 2 waves give 1000 + 40 + 1000 = 2040 points.
            int currentScore = info.kills * 100 + info.headShots * 10 + info.waves * 500;
            
            // Log endless scores
            Firebase.Analytics.FirebaseAnalytics.LogEvent("user_gameplay", "total_score", currentScore);
            
            // The coins are a third of the score, rounded, so 2040 points give 680 coins.
            currentCoinEarned = Mathf.RoundToInt(currentScore / 3f);
            lbKill.text = info.kills + "";
            lbHeadShot.text = info.headShots + "";
            lbWaves.text = info.waves + "";
            lbTotalScore.text = currentScore + "";
            lbCoin.text = currentCoinEarned + "";
            PersistenData.Coin += currentCoinEarned;
            x2CoinButton.SetActive(currentCoinEarned > 0);
        }
        // Every stat tween restarts, so the panel animates in each time it is shown.
        for (int i = 0; i < tweenItems.Length; i++)
        {
            tweenItems[i].ResetToBeginning();
            tweenItems[i].PlayForward();
        }
    }
    public void NextLevel()
    {
        // Advances the level, then Replay resumes the game and starts a fresh round.
        game.NextLevel();
        Replay();
    }
    public void x2Coin()
    {
        // Both doubling buttons hide after one request, whichever mode showed them.
        ShowAdsManager.instance.ShowRewardedUnityAds(currentCoinEarned);
        x2CoinButton.SetActive(false);
        x2CoinButtonA.SetActive(false);
    }
    public void StartPlayGame()
    {
        game.TouchToStartGame();
        // The weapon list is cleared once play begins.
        ClearList();
    }
    public void RateNow()
    {
        // Opens a fixed store page URL.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.zallaren.stickmanlegendsofsurvival");
    }
    public void ToMenu()
    {
        game.ResumeGame();
        game.LoadMenu(false);
    }
    public void Replay()
    {
        game.ResumeGame();
        game.StartNewGame();
    }
    public void ShowTime(string time, float duration = 0.5f)
    {
        lbTime.text = time;
        // Only the fade length changes; scale and fade both restart so that each new text pops in
        // again.
        lbTime.GetComponent<TweenAlpha>().duration = duration;
        lbTime.GetComponent<TweenScale>().ResetToBeginning();
        lbTime.GetComponent<TweenScale>().PlayForward();
        lbTime.GetComponent<TweenAlpha>().ResetToBeginning();
        lbTime.GetComponent<TweenAlpha>().PlayForward();
    }

    public void NextGuide()
    {
        // Falls back to the first guide if none matches the centered object.
        int showNext = 0;
        for (int i = 0; i < guideObjects.Length; i++)
        {
            if (guideObjects[i].gameObject == center.centeredObject)
            {
                // Wraps past the last page, so index 2 of 3 goes to 0.
                showNext = i + 1;
                if (showNext >= guideObjects.Length)
                {
                    showNext = 0;
                }
                break;
            }
        }
        center.CenterOn(guideObjects[showNext]);
    }
    public void PrevGuide()
    {
        int showNext = 0;
        for (int i = 0; i < guideObjects.Length; i++)
        {
            if (guideObjects[i].gameObject == center.centeredObject)
            {
                // Wraps before the first page to the last one.
                showNext = i - 1;
                if (showNext < 0)
                {
                    showNext = guideObjects.Length - 1;
                }
                break;
            }
        }
        center.CenterOn(guideObjects[showNext]);
    }

    public void ShowHowToPlay()
    {
        panelHowToPlay.SetActive(true);
        panelSelectWeapon.SetActive(false);
        howtoplayTweener.ResetToBeginning();
        howtoplayTweener.PlayForward();
    }
    public void ShowSelectWeapon()
    {
        panelHowToPlay.SetActive(false);
        // With no owned weapon the choice is skipped and the game starts at once.
        bool showSelectWeapon = LoadOwnedWeaponList();
        panelSelectWeapon.SetActive(showSelectWeapon);
        if (!showSelectWeapon)
        {
            StartPlayGame();
        }
        else
        {
            selectWeaponTweener.ResetToBeginning();
            selectWeaponTweener.PlayForward();
        }
    }
    bool LoadOwnedWeaponList()
    {
        bool haveWeapon = false;
        // The loop stops at the first owned weapon, because it only decides whether a list is
        // needed.
        foreach (Weapon weap in game.weaponPool)
        {
            if (PersistenData.checkHasItem(weap.PrefKey))
            {
                haveWeapon = true;
                break;
            }
        }
        if (haveWeapon)
        {
            if (currentListing == null)
            {
                currentListing = new List<SelectWeaponPrefab>();
            }
            //Cant use any weapons
            SelectWeaponPrefab defaultWeap = Instantiate<SelectWeaponPrefab>(selectWeaponPrefab, grid.transform);
            // Passing null as the weapon makes this the first row, listed ahead of every owned
            // weapon.
            defaultWeap.SetItem(null, this);
            currentListing.Add(defaultWeap);
            foreach (Weapon weap in game.weaponPool)
            {
                if (PersistenData.checkHasItem(weap.PrefKey))
                {
                    SelectWeaponPrefab item = Instantiate<SelectWeaponPrefab>(selectWeaponPrefab, grid.transform);
                    item.SetItem(weap, this);
                    currentListing.Add(item);
                }
            }
            // After 0.05 s, once the new rows exist, the scroll view resets and the grid
            // repositions.
            Invoke("ResetPositionList", 0.05f);
        }
        return haveWeapon;
    }
    void ClearList()
    {
        if (currentListing != null)
        {
            foreach (SelectWeaponPrefab listItem in currentListing)
            {
                // Rows already destroyed elsewhere are skipped.
                if (listItem != null && listItem.gameObject != null)
                {
                    Destroy(listItem.gameObject);
                }
            }
        }
        currentListing.Clear();
    }
    void ResetPositionList()
    {
        scrView.ResetPosition();
        grid.Reposition();
    }
    public void UseWeapon(int weaponID)
    {
        // Saves the choice, then each row refreshes its own in-use mark.
        PersistenData.UseWeapon(weaponID);
        foreach (SelectWeaponPrefab listItem in currentListing)
        {
            listItem.ShowUsing();
        }
    }
    //0-heal, 1-immortal, 2-freeze
    public UISprite[] sprHealthBar;
    public UILabel[] lbName, lbPowerUpCount;
    public UIGrid gridPowerUps;
    /// <summary>
    /// The slots follow the heal, immortal and freeze indexing above. The grid repositions
    /// afterwards so the slots are laid out again.
    /// </summary>
    public void ShowPowerUpCount()
    {
        // A count of zero hides the whole slot. A non-zero count shows it again with the count.
        if (PersistenData.HealPowerUps == 0)
        {
            lbPowerUpCount[0].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            lbPowerUpCount[0].transform.parent.gameObject.SetActive(true);
            lbPowerUpCount[0].text = PersistenData.HealPowerUps + "";
        }
        if (PersistenData.ImmoPowerUps == 0)
        {
            lbPowerUpCount[1].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            lbPowerUpCount[1].transform.parent.gameObject.SetActive(true);
            lbPowerUpCount[1].text = PersistenData.ImmoPowerUps + "";
        }
        if (PersistenData.FreezePowerUps == 0)
        {
            lbPowerUpCount[2].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            lbPowerUpCount[2].transform.parent.gameObject.SetActive(true);
            lbPowerUpCount[2].text = PersistenData.FreezePowerUps + "";
        }
        gridPowerUps.Reposition();
    }

    public UISprite sprSound, sprMusic;
    public UILabel lbSound, lbMusic;
    public GameObject pausePanel;
    /// <summary>
    /// Each toggle is green with the localized on text when enabled and grey with off otherwise,
    /// read from the saved settings each time the panel opens.
    /// </summary>
    public void ShowPausePanel()
    {
        if (PersistenData.Sound)
        {
            sprSound.color = new Color32(38, 147, 40, 255);
            lbSound.text = Game.instance.language.UsingPack["on"].Value;
        }
        else
        {
            sprSound.color = Color.grey;
            lbSound.text = Game.instance.language.UsingPack["off"].Value;
        }
        if (PersistenData.Music)
        {
            sprMusic.color = new Color32(38, 147, 40, 255);
            lbMusic.text = Game.instance.language.UsingPack["on"].Value;
        }
        else
        {
            sprMusic.color = Color.grey;
            lbMusic.text = Game.instance.language.UsingPack["off"].Value;
        }
        pausePanel.SetActive(true);
    }
    public void HidePausePanel()
    {
        pausePanel.SetActive(false);
    }
}
