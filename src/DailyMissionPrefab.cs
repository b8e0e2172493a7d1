/*
 * Shows one daily mission as a row and lets the player claim its reward. SetItem must run first,
 * because it stores the mission order and controller that CollectPrize later hands back. It also
 * picks the button state from the mission's progress and collected flag.
 */
using UnityEngine;

public class DailyMissionPrefab : MonoBehaviour
{
    public UILabel missionDesc, missionReward, missionProgress;
    public UISprite sprMission, sprButton;
    int misionOrder;
    DailyMissionController controller;
    public void SetItem(Mission mission, DailyMissionController controller)
    {
        this.misionOrder = mission.missionOrder;
        this.controller = controller;
        missionDesc.text = mission.Description;
        missionReward.text = mission.Reward + "";
        // There are three states. Finished and collected is greyed and unclickable. Finished and
        // unclaimed is green and clickable. Unfinished is greyed and shows rounded progress, such
        // as 3/5.
        if (mission.CurrentProgress >= mission.Amount)
        {
            if (mission.Collected)
            {
                sprButton.GetComponent<BoxCollider>().enabled = false;
                sprButton.color = Color.grey;
                missionProgress.text = "Collected";
                missionProgress.color = Color.green;
            }
            else
            {
                sprButton.GetComponent<BoxCollider>().enabled = true;
                sprButton.color = new Color32(38, 147, 40, 255);
                missionProgress.text = "Collect Reward";
                missionProgress.color = Color.white;
            }
        }
        else
        {
            sprButton.GetComponent<BoxCollider>().enabled = false;
            sprButton.color = Color.grey;
            missionProgress.text = string.Format("{0}/{1}", Mathf.RoundToInt(mission.CurrentProgress), Mathf.RoundToInt(mission.Amount));
            missionProgress.color = Color.white;
        }
        // The icon name comes from the mission type, so type 2 gives mission2.
        sprMission.spriteName = "mission" + mission.IntType;
        sprMission.MakePixelPerfect();
    }
    void CollectPrize()
    {
        // The row greys out only when the controller reports that the claim succeeded; otherwise
        // it stays as it was.
        bool ok = controller.CollectPrize(misionOrder);
        if (ok)
        {
            sprButton.GetComponent<BoxCollider>().enabled = false;
            sprButton.color = Color.grey;
            missionProgress.text = "Collected";
            missionProgress.color = Color.green;
        }
    }
}
