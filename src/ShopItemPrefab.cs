/*
 * Fills one shop tile from either a Weapon or a PowerUp. showType records which SetItem overload
 * ran last, and ClickItem and UpdateShowItem switch on it to pick the matching data field, either
 * passing it to ShopItemUI or restyling the icon. The other data field is not read.
 */
using UnityEngine;

public class ShopItemPrefab : MonoBehaviour {
    private ShopItemUI shopItemUI;
    public UISprite sprIcon;
    public UILabel lbName;
    public GameObject usingObject;

    [SerializeField]
    private ShopItemType showType;

    private Weapon weaponData;
    private PowerUp powerUpData;

	public void SetItem(ShopItemUI shopItemUI, Weapon weaponData)
    {
        showType = ShopItemType.Weapon;


        this.shopItemUI = shopItemUI;
        this.weaponData = weaponData;

        lbName.text = weaponData.itemName;
        sprIcon.spriteName = weaponData.sprName;

        sprIcon.MakePixelPerfect();

        // Same fit rule as weapon rows: height 70 gives 0.5, height 140 gives 0.25, mirrored
        // horizontally.
        if (sprIcon.height > 35)
        {
            float ratio = 35.0f / sprIcon.height;

            ratio = Mathf.Clamp(ratio, 0.0f, 0.5f);

            sprIcon.transform.localScale = new Vector3(-1, 1, 1) * ratio;
        }
        UpdateShowItem();

        transform.localScale = Vector3.one;

        ShowUsing();
    }

    public void ShowUsing()
    {
        // ShowUsing hides the in-use marker on every call.
        usingObject.SetActive(false);
    }

    public void SetItem(ShopItemUI shopItemUI, PowerUp powerUpData)
    {

        showType = ShopItemType.PowerUp;

        this.shopItemUI = shopItemUI;
        this.powerUpData = powerUpData;

        lbName.text = powerUpData.itemName;
        sprIcon.spriteName = powerUpData.sprName;

        sprIcon.MakePixelPerfect();
        // Power-up icons are drawn at half their pixel-perfect size.
        sprIcon.transform.localScale = Vector3.one * 0.5f;
        UpdateShowItem();

        transform.localScale = Vector3.one;

        ShowUsing();
    }

    public void ClickItem()
    {
        switch (showType)
        {
            case ShopItemType.Weapon:
                shopItemUI.ShowItemData(weaponData);
                break;
            case ShopItemType.PowerUp:
                shopItemUI.ShowItemData(powerUpData);
                break;
        }
    }

    public void UpdateShowItem()
    {
        switch (showType)
        {
            case ShopItemType.Weapon:
                bool hasItem = PersistenData.checkHasItem(weaponData.PrefKey);
                // Owned weapons show as a solid black silhouette; unowned ones use black at alpha
                // 120/255, about 0.47.
                sprIcon.color = hasItem ? Color.black : new Color(0, 0, 0, 120.0f / 255.0f);
                break;
            case ShopItemType.PowerUp:
                sprIcon.color = Color.white;
                break;
        }

    }

}
