/*
 * InitBackPack destroys the previous entries and builds one entry per id in the grid, each
 * pointing back to this panel. EquipWeapon spawns that weapon for the player's controller and
 * hides the entry it used, so each entry equips once until InitBackPack rebuilds the list. The
 * grid is laid out again after both changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapons owned, offered during a fight: one entry each, used up until the next
/// InitBackPack.
/// </summary>
public class BackpackUI : GameUI
{
    public BackPackItemPrefab itemPrefab;
    public UIGrid grid;
    private List<BackPackItemPrefab> entries = new List<BackPackItemPrefab>();

    public void InitBackPack(List<int> ids)
    {
        foreach (BackPackItemPrefab entry in entries)
        {
            if (entry != null)
                Destroy(entry.gameObject);
        }
        entries.Clear();

        foreach (int id in ids)
        {
            BackPackItemPrefab entry = Instantiate(itemPrefab, grid.transform);
            entry.id = id;
            entry.backpack = this;
            entries.Add(entry);
        }
        grid.Reposition();
    }

    public void EquipWeapon(int id)
    {
        // Duplicate ids each get their own entry. The activeSelf test skips entries already used,
        // so repeated calls use them up one at a time, and an id with none left does nothing.
        BackPackItemPrefab entry = entries.Find(item => item != null && item.id == id && item.gameObject.activeSelf);
        if (entry == null)
            return;

        Game.instance.SpawnWeapon(id, Game.instance.playerController.info, Vector3.zero, true);
        entry.gameObject.SetActive(false);
        grid.Reposition();
    }
}
