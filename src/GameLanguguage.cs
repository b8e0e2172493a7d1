/*
 * Loads every language pack as JSON once, then writes the chosen pack's strings into the menu,
 * shop, tutorial and results labels. PersistenData.Language is the index of the pack in use, so
 * the order of languagePacks decides which number means which language. Start parses the packs and
 * shows the current language. It then subscribes to PersistenData.OnLanguageChange, so every later
 * switch rewrites all labels through ShowLanguage. OnDestroy removes that subscription.
 */
using UnityEngine;
using SimpleJSON;

public class GameLanguguage : MonoBehaviour
{
    public TextAsset[] languagePacks;

    //  MENU
    public UILabel lbAdventure;
    public UILabel lbEndless;
    public UILabel lbShop;
    public UILabel lbDailyMission;
    //  PAUSE MENU
    public UILabel lbReallyWantToQuit;
    public UILabel lbKeepPlay;
    public UILabel lbQuit;
    //  OPTIONS
    public UILabel lbOptionTitle;
    //  DAILY MISSION
    public UILabel lbDailyMissionTitle;
    //  SHOP
    public UILabel lbShopTitle;
    public UILabel lbWeaponTab;
    public UILabel lbPowerUpsTab;
    public UILabel lbNeedMoreCoin;
    public UILabel lbLevel;
    public UILabel lbDamage;
    public UILabel lbRateOfFire;
    public UILabel lbRecoil;
    public UILabel lbAmmo;
    public UILabel lbYouHave;
    public UILabel lbYouCanUpGrade;
    public UILabel lbUpgrade;
    public UILabel lbShopCoinTitle;
    //  DAILY REWARD
    public UILabel lbDailyRewardTitle;
    public UILabel lbClaim;
    //  ADVENTURE
    public UILabel lbAdventureTitle;

    /// <summary>
    /// Parsed packs, in the same order as languagePacks, so the language number is an index into
    /// both arrays. This is null until Start has run.
    /// </summary>
    private JSONNode[] packNode;
    public OptionsUI options;

    public UILabel lbHowToPlayTitle;
    public UILabel lbContinue;
    public UILabel lbMoveAndAim;
    public UILabel lbHoldAttack;
    public UILabel lbTapJump;
    public UILabel lbBtnBackPack;
    public UILabel lbBuyPowerUps;
    public UILabel lbWinround;
    public UILabel lbSelectWeapon;
    public UILabel lbStart;
    public UILabel lbPausedTitle;
    public UILabel lbSelectWeaponToEquip;

    public UILabel lbLikethisgame;
    public UILabel lbRateus;
    public UILabel lbButtonRate;
    public UILabel lbGameCompleted;
    public UILabel lbKills;
    public UILabel lbHeadshots;
    public UILabel lbWaves;
    public UILabel lbScores;
    public UILabel lbCoin;
    public UILabel lbx2Coins;
    public UILabel lbNeedHelp;
    public UILabel lbHelpDesc;
    public UILabel lbToShop;

    public UILabel lbKillA;
    public UILabel lbTimeA;
    public UILabel lbCoinA;
    public UILabel lbX2A;

    /// <summary>
    /// Works only after Start, and only while PersistenData.Language is between 0 and
    /// languagePacks.Length - 1. Otherwise the array lookup throws.
    /// </summary>
    public JSONNode UsingPack
    {
        get
        {
            return packNode[PersistenData.Language];
        }
    }

    /// <summary>
    /// Each entry of languagePacks must be assigned, since each one is read with ToString before it
    /// is parsed.
    /// </summary>
    void Start()
    {
        packNode = new JSONNode[languagePacks.Length];

        // Pack i becomes language i. For example, with two assets, language 1 is the second asset
        // in the inspector list.
        for (int i = 0; i < languagePacks.Length; i++)
        {
            packNode[i] = JSON.Parse(languagePacks[i].ToString());
        }

        // The labels are filled once here, because the event only fires on later changes. This
        // must come after the loop, since ShowLanguage indexes packNode.
        ShowLanguage(PersistenData.Language);

        PersistenData.OnLanguageChange += this.ShowLanguage;

    }

    void OnDestroy()
    {
        // The event is reached through the type name, so it keeps a reference to this component.
        // Without removing it, a language change after destruction would still call ShowLanguage
        // on this destroyed object's labels.
        PersistenData.OnLanguageChange -= this.ShowLanguage;
    }

    public void ShowLanguage(int language)
    {
        // Every label is overwritten on each call. An unassigned label throws a
        // NullReferenceException, and the labels after it keep their old text.
        JSONNode tmp = packNode[language];

        lbAdventure.text = tmp["adventuregame"].Value;
        lbEndless.text = tmp["endlessgame"].Value;
        lbAdventureTitle.text = tmp["adventuretitle"].Value;

        lbShop.text = tmp["shop"].Value;
        lbDailyMission.text = tmp["dailymissions"].Value;
        lbReallyWantToQuit.text = tmp["reallyquit"].Value;
        lbKeepPlay.text = tmp["keepplaying"].Value;
        lbQuit.text = tmp["quit"].Value;

        lbOptionTitle.text = tmp["options"].Value;

         // This reuses the "dailymissions" key of the menu button, so the title and the button
         // always show the same text. The shop title below shares "shop" in the same way.
         lbDailyMissionTitle.text = tmp["dailymissions"].Value;

         lbShopTitle.text = tmp["shop"].Value;
         lbWeaponTab.text = tmp["weapontab"].Value;
         lbPowerUpsTab.text = tmp["powerupstab"].Value;
         lbNeedMoreCoin.text = tmp["needcoinhere"].Value;

        lbYouHave.text = tmp["youhave"].Value;
         lbLevel.text = tmp["level"].Value;
         lbDamage.text = tmp["damage"].Value;
         lbRateOfFire.text = tmp["rateoffire"].Value;
         lbRecoil.text = tmp["recoil"].Value;
         lbAmmo.text = tmp["ammo"].Value;
         lbYouCanUpGrade.text = tmp["youcanupgrade"].Value;
         lbUpgrade.text = tmp["lbUpgrade"].Value;
         lbShopCoinTitle.text = tmp["shopcoin"].Value;

         lbDailyRewardTitle.text = tmp["dailyreward"].Value;
         lbClaim.text = tmp["claim"].Value;

         lbHowToPlayTitle.text = tmp["howtoplay"].Value;
         lbContinue.text = tmp["continue"].Value;
         lbMoveAndAim.text = tmp["moveandaim"].Value;
         lbHoldAttack.text = tmp["holdattack"].Value;
         lbTapJump.text = tmp["tapjump"].Value;
         lbBtnBackPack.text = tmp["backpack"].Value;
         lbBuyPowerUps.text = tmp["buypowerups"].Value;
         lbWinround.text = tmp["winround"].Value;
         lbSelectWeapon.text = tmp["selectweapon"].Value;
         lbStart.text = tmp["startgamenow"].Value;
         lbPausedTitle.text = tmp["pausegame"].Value;
         lbSelectWeaponToEquip.text = tmp["selecttoequip"].Value;

         lbLikethisgame.text = tmp["likethisgame"].Value;
         lbRateus.text = tmp["likedesc"].Value;
         lbButtonRate.text = tmp["ratenow"].Value;
         lbGameCompleted.text = tmp["gamecompleted"].Value;
         lbKills.text = tmp["killcount"].Value;
         lbHeadshots.text = tmp["headshotcount"].Value;
         lbWaves.text = tmp["wavecount"].Value;
         lbScores.text = tmp["scoreall"].Value;
         lbCoin.text = tmp["coinall"].Value;
         lbx2Coins.text = tmp["x2coin"].Value;
         lbNeedHelp.text = tmp["needhelp"].Value;
         lbHelpDesc.text = tmp["shopdesc"].Value;
         lbToShop.text = tmp["toshop"].Value;

        // These four labels reuse the keys "killcount", "coinall" and "x2coin" from the results
        // labels above, plus a separate "gameduration" key.
        lbKillA.text = tmp["killcount"].Value;
        lbTimeA.text = tmp["gameduration"].Value;
        lbCoinA.text = tmp["coinall"].Value;
        lbX2A.text = tmp["x2coin"].Value;
        // These two calls run on every language switch, and only after all labels have been
        // written.
        options.checkShowSound();
        options.checkShowMusic();
    }

}
