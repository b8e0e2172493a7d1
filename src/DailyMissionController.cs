/*
 * Picks the day's missions from the pool and stores the chosen pool indices and the date in
 * PlayerPrefs, so later calls on the same day rebuild the same set. Each call makes fresh Mission
 * copies of the templates. Their progress and collection live in PlayerPrefs under the slot order,
 * so they survive rebuilds and are zeroed only on a new day. AddMissionProgress and CollectPrize
 * then work on these copies.
 */
using System;
using UnityEngine;

/// <summary>
/// Draws today's missions from the pool on a new day and keeps them, with their progress, until
/// the next one.
/// </summary>
public class DailyMissionController : MonoBehaviour
{
    public Mission[] missionPool;
    public int missionsPerDay = 3;
    public Mission[] todayMissions = new Mission[0];

    /// <summary>
    /// Invoked by name from Game.LoadMenu.
    /// </summary>
    void CheckMissions()
    {
        string today = DateTime.Today.ToString("yyyy-MM-dd");
        // Any stored day other than today's, including the empty default of a first run, counts as
        // a new day.
        bool newDay = PlayerPrefs.GetString("MissionDay", string.Empty) != today;
        // With missionsPerDay 3 and a pool of 2, two missions are kept.
        int count = Mathf.Clamp(missionsPerDay, 0, missionPool.Length);

        if (newDay)
        {
            // Shuffle the pool's indices and keep the first ones.
            int[] order = new int[missionPool.Length];
            for (int i = 0; i < order.Length; i++)
                order[i] = i;
            for (int i = order.Length - 1; i > 0; i--)
            {
                // Range with int bounds excludes the upper one, so k is in 0..i. Swapping each
                // slot from the end with such a k gives an evenly shuffled order.
                int k = UnityEngine.Random.Range(0, i + 1);
                int value = order[k];
                order[k] = order[i];
                order[i] = value;
            }
            for (int i = 0; i < count; i++)
                PlayerPrefs.SetInt("Mission" + i, order[i]);
            PlayerPrefs.SetString("MissionDay", today);
        }

        todayMissions = new Mission[count];
        for (int i = 0; i < count; i++)
        {
            // Without a stored index, slot i falls back to pool entry i.
            Mission template = missionPool[PlayerPrefs.GetInt("Mission" + i, i)];
            todayMissions[i] = new Mission
            {
                type = template.type,
                Description = template.Description,
                Amount = template.Amount,
                Reward = template.Reward,
                missionOrder = i
            };
            // The progress keys belong to the slot, not the mission, so without this reset
            // yesterday's progress would carry over to the new mission.
            if (newDay)
            {
                todayMissions[i].CurrentProgress = 0;
                todayMissions[i].Collected = false;
            }
        }
    }

    public void AddMissionProgress(MissionType type, int amount)
    {
        foreach (Mission mission in todayMissions)
        {
            // Finished missions are skipped. Progress 2 of 3 plus 5 stops at 3.
            if (mission.type == type && mission.CurrentProgress < mission.Amount)
                mission.CurrentProgress = Mathf.Clamp(mission.CurrentProgress + amount, 0, mission.Amount);
        }
    }

    /// <summary>
    /// Credits the reward once, when the mission is done; false otherwise.
    /// </summary>
    public bool CollectPrize(int order)
    {
        foreach (Mission mission in todayMissions)
        {
            // The Collected flag keeps a reward from being paid twice.
            if (mission.missionOrder == order && mission.CurrentProgress >= mission.Amount && !mission.Collected)
            {
                mission.Collected = true;
                PersistenData.Coin += mission.Reward;
                return true;
            }
        }
        return false;
    }
}
