/*
 * Opens the daily mission panel, fills one row for each of today's missions from the controller,
 * then replays the opening scale tween.
 */
using UnityEngine;

public class DailyMissionUI : GameUI
{
    public DailyMissionController controller;
    public DailyMissionPrefab[] items;
    public TweenScale tweener;

    public void ShowPanel()
    {
        Show();
        for (int i = 0; i < controller.todayMissions.Length; i++)
        {
            items[i].SetItem(controller.todayMissions[i], controller);
        }
        tweener.ResetToBeginning();
        tweener.PlayForward();
    }
}
