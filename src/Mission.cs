using UnityEngine;

/// <summary>
/// One daily mission. The templates are set in DailyMissionController's pool; today's copies
/// keep their progress and collection in PlayerPrefs under their order.
/// </summary>
[System.Serializable]
public class Mission
{
    public MissionType type;
    public string Description;
    public float Amount;
    public int Reward;
    [System.NonSerialized]
    public int missionOrder;

    public int IntType
    {
        get { return (int)type; }
    }

    public float CurrentProgress
    {
        get { return PlayerPrefs.GetInt("MissionProgress" + missionOrder, 0); }
        set { PlayerPrefs.SetInt("MissionProgress" + missionOrder, Mathf.RoundToInt(value)); }
    }

    public bool Collected
    {
        get { return PlayerPrefs.GetInt("MissionCollected" + missionOrder, 0) == 1; }
        set { PlayerPrefs.SetInt("MissionCollected" + missionOrder, value ? 1 : 0); }
    }
}
