/*
 * Fills one weapon row in the in-game selection list from a Weapon, or an empty row when it is
 * null. It marks the row with a tick when its id equals PersistenData.UsingWeapon, and on click
 * passes that id to the IngameUI given in SetItem.
 */
using UnityEngine;

public class SelectWeaponPrefab : MonoBehaviour {
    public int connectWeaponID;

    public UISprite sprIcon;
    public UILabel lbName;
    public UILabel lbLevel;

    public GameObject tickicon;



    private IngameUI ingameUI;

    public void SetItem(Weapon weaponData, IngameUI ingameUI)
    {
        this.ingameUI = ingameUI;
        if (weaponData != null)
        {
            connectWeaponID = weaponData.id;
            lbName.text = weaponData.itemName;
            sprIcon.spriteName = weaponData.sprName;

            sprIcon.MakePixelPerfect();

            // Icons taller than 35 are scaled to fit, capped at half size and mirrored
            // horizontally: height 50 gives 0.7, clamped to 0.5; height 100 gives 0.35.
            if (sprIcon.height > 35)
            {
                float ratio = 35.0f / sprIcon.height;

                ratio = Mathf.Clamp(ratio, 0.0f, 0.5f);

                sprIcon.transform.localScale = new Vector3(-1, 1, 1) * ratio;
            }

            lbLevel.transform.parent.gameObject.SetActive(true);
            lbLevel.text = "Level " + (weaponData.Level + 1);
        }
        else
        {
            connectWeaponID = -1;
            lbName.text = "No Weapon";
            sprIcon.spriteName = "no_weapon_sprite";
            lbLevel.transform.parent.gameObject.SetActive(false);
        }
        transform.localScale = Vector3.one;

        ShowUsing();
    }

    public void ShowUsing()
    {
        tickicon.SetActive(connectWeaponID == PersistenData.UsingWeapon);
    }

    public void ClickItem()
    {
        ingameUI.UseWeapon(connectWeaponID);
    }
}
