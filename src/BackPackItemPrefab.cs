/*
 * Equips the weapon with this entry's id through the linked backpack when clicked.
 */
using UnityEngine;

public class BackPackItemPrefab : MonoBehaviour
{
    public int id;
    public BackpackUI backpack;
    public void ClickThisItem()
    {
        backpack.EquipWeapon(id);
    }
}
