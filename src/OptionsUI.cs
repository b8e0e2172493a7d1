/*
 * Options panel that reads the sound, music and language settings from PersistenData and changes
 * them through button handlers. After each change it redraws the matching sprite colour and label.
 * The on and off labels come from the active language pack of Game.instance, so that pack must
 * exist before Start. RestorePurchaseButton passes the request on to the IAPManager.
 */
using UnityEngine;

public class OptionsUI : GameUI
{
    public UISprite sprSound;
    public UISprite sprMusic;
    public UILabel lbSound;
    public UILabel lbMusic;
    public UILabel lbLanguage;
    public string[] allLanguages;

    public IAPManager inappManager;

    public TweenScale tweener;

    /// <summary>
    /// Brings all three displays in line with the stored settings when the panel first starts.
    /// </summary>
    void Start()
    {
        checkShowSound();
        checkShowMusic();
        checkShowLanguage();
    }

    public void ClickShow()
    {
        Show();
        tweener.ResetToBeginning();
        tweener.PlayForward();
    }

    public void ClickHide()
    {
        Hide();
    }

    public void checkShowSound()
    {
        if (PersistenData.Sound)
        {
            sprSound.color = new Color32(38, 147, 40, 255);
           lbSound.text  =  Game.instance.language.UsingPack["on"].Value;
        }
        else
        {
            sprSound.color = Color.grey;
            lbSound.text =   Game.instance.language.UsingPack["off"].Value;
        }
    }

    public void checkShowMusic()
    {
        if (PersistenData.Music)
        {
            sprMusic.color = new Color32(38, 147, 40, 255);
            lbMusic.text =   Game.instance.language.UsingPack["on"].Value;
        }
        else
        {
            sprMusic.color = Color.grey;
            lbMusic.text =   Game.instance.language.UsingPack["off"].Value;
        }
    }

    private void checkShowLanguage()
    {
        // PersistenData.Language is used as an index into allLanguages, so it must lie within the
        // array.
        lbLanguage.text = allLanguages[PersistenData.Language];
    }

    public void SoundButton()
    {
        if (PersistenData.Sound) { PersistenData.Sound = false; }
        else { PersistenData.Sound = true; }
        checkShowSound();
    }

    public void MusicButton()
    {
        if (PersistenData.Music) { PersistenData.Music = false;  }
        else { PersistenData.Music = true; }
        checkShowMusic();
    }

    public void NextLanguageButton()
    {
        // Wraps past the last entry: with three languages, index 2 becomes 0.
        var temp = PersistenData.Language + 1;
        if (temp >= allLanguages.Length) PersistenData.Language = 0;
        else PersistenData.Language = temp;
        checkShowLanguage();
    }

    public void PrevLanguageButton()
    {
        // Wraps below zero: with three languages, index 0 becomes 2.
        var temp = PersistenData.Language - 1;
        if (temp < 0) PersistenData.Language = allLanguages.Length - 1;
        else PersistenData.Language = temp;
        checkShowLanguage();
    }

    public void RestorePurchaseButton()
    {
        Debug.Log("im restoring");
        inappManager.RestorePurchasedItem();
    }
}
