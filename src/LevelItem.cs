/*
 * Shows one level button on an adventure map. SetItem stores the level's identity and lock state
 * and sets the visuals, and a click passes the stored adventure and level to the AdventureUI given
 * to SetItem, so SetItem must run before ClickItem.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour {
    public int levelID;
    public int adventureID;

    public GameObject locker;
    public GameObject opener;

    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    public UILabel lbName;

    public BoxCollider boxClick;

    private AdventureUI adventureUI;

    private bool unlocked;

	public void SetItem(int adventure,int id, int starCount,bool unlocked,AdventureUI ui)
    {
        adventureID = adventure;
        levelID = id;
        this.unlocked = unlocked;
        adventureUI = ui;


        locker.SetActive(!unlocked);
        opener.SetActive(unlocked);

        boxClick.enabled = unlocked;

        if (unlocked)
        {
            // levelID is zero-based, so level 0 is labelled 1; a locked item leaves its label and
            // stars untouched.
            lbName.text = (id + 1) + string.Empty;
            star1.SetActive(starCount >= 1);
            star2.SetActive(starCount >= 2);
            star3.SetActive(starCount >= 3);
        }
	}

    public void ClickItem()
    {
        if (unlocked)
        {
            adventureUI.LoadAdventure(adventureID, levelID);
        }
    }
}
