/*
 * Serializable record pairing a coin amount with a price and a sku string.
 */
using UnityEngine;

[System.Serializable]
public class InappCoinData
{
    public int coin;
    public float price;
    public string sku;
}
