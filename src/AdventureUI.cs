using UnityEngine;

/// <summary>
/// The adventure panel: one AdventureItem an adventure, with its levels' stars and locks.
/// </summary>
public class AdventureUI : GameUI
{
    public AdventureItem[] items;
    public TweenScale tweener;

    /// <summary>
    /// Called by the menu's adventure button.
    /// </summary>
    public void ShowAdventures()
    {
        Show();

        int allTimeStar = 0;
        for (int i = 0; i < Storage.instance.adventures.Count; i++)
            allTimeStar += PersistenData.GetAdventureStarCount(i);

        for (int i = 0; i < items.Length && i < Storage.instance.adventures.Count; i++)
            items[i].SetItem(i, PersistenData.GetAdventureStars(i), allTimeStar, Storage.instance.adventures[i].requiredStars, this);

        tweener.ResetToBeginning();
        tweener.PlayForward();
    }

    public void LoadAdventure(int adventure, int level)
    {
        Game.instance.LoadGameplay(Game.GameplayMode.ADVENTURE, adventure, level);
    }
}
