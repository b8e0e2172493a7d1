/*
 * Runs a shop screen. Tab buttons rebuild a grid of ShopItemPrefab entries from Storage's weapons
 * or power-ups, and selecting an entry fills the detail panel through ShowItemData. Purchases go
 * through BuyWithCoin, BuyWithInapp (completed when the IAP success event fires) and
 * UpgradeWeapon; each deducts PersistenData.Coin or records purchase data, then redraws the panel.
 * showType, showingWeapon and showingPowerUp hold the current selection that these methods share,
 * and ShowItemData overwrites showType as well as Show does.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopItemUI : GameUI
{
    public UIGrid grid;
    public UIScrollView scrollView;
    public ShopItemPrefab shopItemPrefab;
    [SerializeField]
    private List<ShopItemPrefab> currentListing;
    private UISprite sprShowing;
    public UISprite spriteIcon, sprButtonPlayer, sprButtonWeapons, sprButtonPowerUps;
    public UILabel lbName, lbHowToUse, lbCoin, lbInapp;
    public UIGrid gridBuy;
    public GameObject groupWeapon, groupPowerUp, groupSpecialBundle, groupBuy, groupUse, buttonUse, buttonCoin, buttonInapp;
    public IAPManager inappManager;
    public UITweener[] tweeners;
    [SerializeField]
    private ShopItemType showType;
    private Weapon showingWeapon;
    private PowerUp showingPowerUp;

    [Header("Weapons Group")]
    public UISprite sprDamage;
    public UISprite sprROF, sprRecoil;
    public UILabel lbAmmoCount, lbUpgradePrice, lbAddUpgrade, lbUpgradeDesc, lbLevel;
    public GameObject groupUpgrade;
    [Header("Power-Ups Group")]
    public UILabel lbAmount;
    public UILabel lbDesc;
    [Header("Special Packs Group")]
    public UILabel lbLongDesc;

    void Awake()
    {
        // The handler is added here and removed in OnDestroy, so the IAP manager keeps no handler
        // for this panel after the panel is destroyed.
        inappManager.onPurchaseSuccess += OnPurchaseSuccess;
    }

    void OnDestroy()
    {
        inappManager.onPurchaseSuccess -= OnPurchaseSuccess;
    }

    #region Showing
    /// <summary>
    /// Opens the panel on the weapon tab and restarts every tweener from its beginning. If showType
    /// is already Weapon, Show returns early and the existing grid stays as it is.
    /// </summary>
    public void ShowShop()
    {
        ShowAdsManager.instance.HideBanner();
        Show();
        ShowWeapons();
        foreach (UITweener item in tweeners)
        {
            item.ResetToBeginning();
            item.PlayForward();
        }
    }

    public void HideShop()
    {
        Hide();
        ShowAdsManager.instance.ShowBanner();
        Game.instance.ShowMenuButtons();
    }

    void Show(ShopItemType type)
    {
        // Re-selecting the current tab does nothing: the grid is not rebuilt, the first entry is
        // not clicked and no reposition is scheduled.
        if (showType == type)
            return;

        if (currentListing == null)
        {
            currentListing = new List<ShopItemPrefab>();
        }

        // The previous tab button reverts to width 200 with a white label, and the new one is
        // widened to 275 with an orange label below. The label is the button's first child.
        if (sprShowing != null)
        {
            sprShowing.width = 200;
            sprShowing.transform.GetChild(0).GetComponent<UILabel>().color = Color.white;
        }

        showType = type;
        switch (showType)
        {
            case ShopItemType.Weapon:
                sprShowing = sprButtonWeapons;
                //Show weapons
                clearGrid();
                foreach (Weapon item in Storage.instance.weapons)
                {
                    ShopItemPrefab shopItemPrefab = GameObject.Instantiate<ShopItemPrefab>(this.shopItemPrefab, grid.transform);
                    shopItemPrefab.SetItem(this, item);
                    currentListing.Add(shopItemPrefab);
                }
                break;
            case ShopItemType.Player:
                sprShowing = sprButtonPlayer;
                break;
            case ShopItemType.PowerUp:
                sprShowing = sprButtonPowerUps;
                //Show power ups
                clearGrid();
                foreach (PowerUp item in Storage.instance.powerUps)
                {
                    ShopItemPrefab shopItemPrefab = GameObject.Instantiate<ShopItemPrefab>(this.shopItemPrefab, grid.transform);
                    shopItemPrefab.SetItem(this, item);
                    currentListing.Add(shopItemPrefab);
                }
                break;
            case ShopItemType.SpecialBundle:
                break;
            default:
                break;
        }
        sprShowing.width = 275;
        sprShowing.transform.GetChild(0).GetComponent<UILabel>().color = new Color32(252, 98, 33, 255);

        // Auto-selects the first listed entry through its ClickItem.
        if (currentListing.Count > 0)
        {
            currentListing[0].ClickItem();
        }

        // The call is deferred because Object.Destroy takes effect only after the current frame,
        // so repositioning immediately would still lay out the destroyed children. Invoke finds
        // the method by name, so the string must match resetPosition.
        Invoke("resetPosition", 0.02f);
    }

    void clearGrid()
    {
        if (grid.transform.childCount != 0)
        {
            // Children are removed from last to first. currentListing is cleared only when the
            // grid had children; with an empty grid the list is left untouched.
            for (int i = grid.transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(grid.transform.GetChild(i).gameObject);
            }
            currentListing.Clear();
        }
    }
    void resetPosition()
    {
        grid.Reposition();
        scrollView.ResetPosition();
    }

    public void ShowWeapons()
    {
        Show(ShopItemType.Weapon);
    }

    public void ShowPlayerData()
    {
        Show(ShopItemType.Player);
    }

    public void ShowPowerUps()
    {
        Show(ShopItemType.PowerUp);
    }

    public void ShowSpecialPacks()
    {
        Show(ShopItemType.SpecialBundle);
    }

    public void ShowItemData(Weapon weapon)
    {
        showType = ShopItemType.Weapon;
        groupWeapon.SetActive(true);
        groupPowerUp.SetActive(false);
        groupSpecialBundle.SetActive(false);
        showingWeapon = weapon;

        lbName.text = weapon.itemName;
        spriteIcon.spriteName = weapon.sprName;
        spriteIcon.MakePixelPerfect();
        // Bars are scaled into fill fractions: damage 35 gives 0.35, a 0.2 s cooldown gives a
        // rate-of-fire bar of 0.8, and recoilForce 250 gives 0.5.
        sprDamage.fillAmount = weapon.damage / 100f;
        sprROF.fillAmount = 1 - weapon.shootCooldown;
        sprRecoil.fillAmount = weapon.recoilForce / 500f;
        // The bracketed hex codes are inline label colour markup, and "[-]" ends a colour. For
        // example, baseAmmo 30, Level 2 and upgradeAmmo 5 give a white "30" followed by a blue "
        // +10".
        lbAmmoCount.text = "[FFFFFFFF]" + weapon.baseAmmo + "[-]";
        if (weapon.Level > 0)
            lbAmmoCount.text += " [00BDFFFF]+" + (weapon.Level * weapon.upgradeAmmo) + "[-]";

        lbUpgradePrice.text = weapon.priceUpgrade + "";
        // Text is looked up by key in the active language pack and joined with the per-level ammo
        // bonus.
        lbAddUpgrade.text = Game.instance.language.UsingPack["upgrade"].Value + "\n+" + weapon.upgradeAmmo + " " + Game.instance.language.UsingPack["ammo"].Value;

        // After MakePixelPerfect, an icon taller than 70 is shrunk to 70 and mirrored on x. For
        // example, height 140 gives a scaler of 0.5 and a scale of (-0.5, 0.5, 0.5).
        if (spriteIcon.height > 70)
        {
            float scaler = 70f / spriteIcon.height;
            spriteIcon.transform.localScale = new Vector3(-1, 1, 1) * scaler;
        }

        bool has = PersistenData.checkHasItem(weapon.PrefKey);
        if (has)
        {
            // Level is stored from 0, so the label is 1-based: Level 0 shows "1".
            lbLevel.text = (weapon.Level + 1) + "";
        }
        else
        {
            lbLevel.text = "Not Unlocked";
        }

        CheckShowItemUnlocked(has);

        ShowPrices(weapon.priceCoin, weapon.priceInapp);

        // 9 matches the 0–9 clamp in Weapon's Level setter. At that level the upgrade controls are
        // hidden.
        if (weapon.Level >= 9)
        {
            lbUpgradeDesc.color = Color.red;
            lbUpgradeDesc.text = Game.instance.language.UsingPack["maximumlevel"].Value;
            groupUpgrade.SetActive(false);
        }
        else
        {
            lbUpgradeDesc.color = Color.green;
            lbUpgradeDesc.text = Game.instance.language.UsingPack["youcanupgrade"].Value;
            groupUpgrade.SetActive(true);
        }
    }

    /// <summary>
    /// Power-ups always show the buy group with the owned count. Passing 0 as the in-app price
    /// hides the in-app button.
    /// </summary>
    public void ShowItemData(PowerUp powerUpData)
    {
        showType = ShopItemType.PowerUp;
        groupWeapon.SetActive(false);
        groupPowerUp.SetActive(true);
        groupSpecialBundle.SetActive(false);
        showingPowerUp = powerUpData;

        lbName.text = powerUpData.itemName;
        spriteIcon.spriteName = powerUpData.sprName;
        spriteIcon.MakePixelPerfect();
        lbAmount.text = powerUpData.Amount + "";
        lbDesc.text = powerUpData.desc;

        ShowNumberPowerUp();

        ShowPrices(powerUpData.price, 0);
    }

    /// <summary>
    /// A button is shown only when its price is positive, and gridBuy.Reposition then lays out
    /// whichever buttons remain. For example, inapp 0.99 shows "$0.99".
    /// </summary>
    void ShowPrices(int coin, float inapp)
    {
        buttonCoin.SetActive(coin > 0);
        buttonInapp.SetActive(inapp > 0);

        lbCoin.text = coin + "";
        lbInapp.text = "$" + inapp;
        gridBuy.Reposition();
    }

    /// <summary>
    /// Nothing is unlocked here. The unlock happens only when onPurchaseSuccess fires with the sku
    /// of showingWeapon.
    /// </summary>
    public void BuyWithInapp()
    {
        inappManager.Purchase(showingWeapon.sku);
    }

    void OnPurchaseSuccess(string sku)
    {
        if (showingWeapon == null)
            return;

        if (!string.IsNullOrEmpty(showingWeapon.sku) && showingWeapon.sku.Equals(sku))
        {
            // The power-up tab may be showing by now; the paid weapon is unlocked all the same.
            if (showType == ShopItemType.Weapon)
                UnlockProcess();
            else
                PersistenData.addNewPurchaseData(showingWeapon.PrefKey);
        }
    }

    /// <summary>
    /// If the player lacks the coins, nothing happens. For power-ups, each successful purchase adds
    /// one to Amount.
    /// </summary>
    public void BuyWithCoin()
    {
        if (showType == ShopItemType.Weapon)
        {
            if (PersistenData.Coin >= showingWeapon.priceCoin)
            {
                PersistenData.Coin -= showingWeapon.priceCoin;
                UnlockProcess();
            }
        }
        else if (showType == ShopItemType.PowerUp)
        {
            if (PersistenData.Coin >= showingPowerUp.price)
            {
                PersistenData.Coin -= showingPowerUp.price;
                UnlockProcess();
            }
        }
    }

    /// <summary>
    /// For a weapon, it records the purchase and then redraws the panel, which re-reads ownership.
    /// For a power-up, it increments the stored Amount and updates the count label.
    /// </summary>
    void UnlockProcess()
    {
        switch (showType)
        {
            case ShopItemType.Weapon:
                PersistenData.addNewPurchaseData(showingWeapon.PrefKey);
                CheckShowItemUnlocked(true);
                ShowItemData(showingWeapon);
                break;
            case ShopItemType.PowerUp:
                showingPowerUp.Amount++;
                ShowNumberPowerUp();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Every listing entry refreshes its own display, then the panel shows the use group for owned
    /// items and the buy group otherwise.
    /// </summary>
    void CheckShowItemUnlocked(bool unlocked)
    {
        foreach (ShopItemPrefab item in currentListing)
        {
            item.UpdateShowItem();
        }
        groupBuy.SetActive(!unlocked);
        groupUse.SetActive(unlocked);
    }

    void ShowNumberPowerUp()
    {
        groupBuy.SetActive(true);
        groupUse.SetActive(false);
        lbAmount.text = showingPowerUp.Amount + "";
    }

    /// <summary>
    /// The Storage entry with the same id is upgraded, not showingWeapon itself. Both objects read
    /// Level from PlayerPrefs under the same key, so they see the same value. Coins are deducted
    /// only when a matching id is found.
    /// </summary>
    public void UpgradeWeapon()
    {
        if (PersistenData.Coin >= showingWeapon.priceUpgrade)
        {
            foreach (var item in Storage.instance.weapons)
            {
                if (item.id == showingWeapon.id)
                {
                    PersistenData.Coin -= showingWeapon.priceUpgrade;
                    item.Level++;
                    ShowItemData(item);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// This is a toggle: if the shown weapon is already in use, -1 is passed to UseWeapon instead
    /// of its id. The panel and every entry's in-use marker are then refreshed.
    /// </summary>
    public void EquipWeapon()
    {
        if (showType == ShopItemType.Weapon)
        {
            if (PersistenData.UsingWeapon != showingWeapon.id)
            {
                PersistenData.UseWeapon(showingWeapon.id);
            }
            else
            {
                PersistenData.UseWeapon(-1);
            }
            ShowItemData(showingWeapon);

            foreach (ShopItemPrefab item in currentListing)
            {
                item.ShowUsing();
            }
        }
    }
    #endregion
}
