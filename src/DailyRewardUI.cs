/*
 * Offers the daily reward at most once per calendar day. At start it opens the panel on the next
 * day of progress if today is later than the saved reward day. Collect adds that day's coins,
 * saves the progress and hides the panel.
 */
using System;
using UnityEngine;

public class DailyRewardUI : GameUI
{
    public int[] rewards;
    public DailyRewardPrefab[] rewardItems;
    int rewardDay;
    public TweenScale tweener;
    void Start()
    {
        // The time of day is dropped so that only dates are compared.
        DateTime dateNow = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        if (dateNow > PersistenData.DailyRewardDay)
        {
            Show(PersistenData.DailyRewardProgress + 1);
        }
    }
    public void Show(int day)
    {
        rewardDay = day;
        // A day past the last cell restarts the cycle at zero.
        if (rewardDay >= rewardItems.Length)
        {
            rewardDay = 0;
        }
        for (int i = 0; i < rewardItems.Length; i++)
        {
            rewardItems[i].SetItem(rewards[i], i + 1, rewardDay + 1);
        }
        Show();
        tweener.ResetToBeginning();
        tweener.Invoke("PlayForward", 0.5f);
    }

    public void Collect()
    {
        PersistenData.Coin += rewards[rewardDay];
        PersistenData.SaveRewardProgress(rewardDay);
        Hide();
    }
}
