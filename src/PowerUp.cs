using UnityEngine;

/// <summary>
/// Shop data of a power-up. Ids: 0 heal, 1 immortal, 2 freeze. Amount is the count that
/// PersistenData's power-up counts read.
/// </summary>
[System.Serializable]
public class PowerUp
{
    public int id;
    public string itemName;
    public string sprName;
    public string desc;
    public int price;

    public int Amount
    {
        get { return PlayerPrefs.GetInt(PersistenData.PowerUpKey + id, 0); }
        set { PlayerPrefs.SetInt(PersistenData.PowerUpKey + id, value); }
    }
}
