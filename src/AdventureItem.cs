/*
 * Fills one adventure row with its localized name, earned stars out of three per level, an unlock
 * hint and the state of each level button.
 */
using UnityEngine;

public class AdventureItem : MonoBehaviour
{
    public int id;
    public LevelItem[] items;
    public UILabel lbName, lbStarCount, lbRequire;
    public void SetItem(int id, int[] stars, int allTimeStar, int requiredStar, AdventureUI aui)
    {
        lbName.text = Game.instance.language.UsingPack["adventure" + id].Value;
        int totalStarEarned = 0;
        // Entries of -1 add nothing, so stars {3,-1,2} give 5 of 9.
        foreach (int star in stars)
        {
            if (star != -1)
            {
                totalStarEarned += star;
            }
        }
        int totalStarPossible = stars.Length * 3;
        lbStarCount.text = string.Format("{0}/{1}", totalStarEarned, totalStarPossible);
        lbRequire.text = string.Format(Game.instance.language.UsingPack["unlockreq"].Value, requiredStar);
        lbRequire.gameObject.SetActive(allTimeStar < requiredStar);
        for (int i = 0; i < items.Length; i++)
        {
            // A level opens only if the star requirement is met and its own entry is not -1.
            items[i].SetItem(id, i, stars[i], allTimeStar >= requiredStar && stars[i] > -1, aui);
        }
    }
}
