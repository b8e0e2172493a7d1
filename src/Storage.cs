using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene data: the adventures with their levels, the weapons (the same prefabs as
/// Game.weaponPool) and the power-ups.
/// </summary>
public class Storage : MonoBehaviour
{
    public static Storage instance;

    [System.Serializable]
    public class Adventure
    {
        // The map id of each level.
        public int[] connectedPrefabID;
        // Stars summed over every adventure that unlock this one.
        public int requiredStars;
    }

    public List<Adventure> adventures;
    public Weapon[] weapons;
    public PowerUp[] powerUps;

    void Awake()
    {
        instance = this;
    }
}
