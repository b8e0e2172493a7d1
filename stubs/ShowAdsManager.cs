// Stand-in for the ad network's manager: no ad is shown. A rewarded ad counts as watched to its
// end, and its reward, the coins asked for, goes to the game's PersistenData.Coin (found by name,
// as the game's scripts are built after this assembly).
using System;
using UnityEngine;

public class ShowAdsManager : MonoBehaviour
{
    public static ShowAdsManager instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowBanner() { Debug.Log("Ads: banner shown"); }
    public void HideBanner() { Debug.Log("Ads: banner hidden"); }
    public void ShowIronSourceInterstitial() { Debug.Log("Ads: interstitial shown"); }

    public void ShowRewardedUnityAds(int coins)
    {
        Debug.Log("Ads: rewarded ad watched, +" + coins + " coins");
        foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type data = assembly.GetType("PersistenData");
            if (data == null) continue;
            System.Reflection.PropertyInfo coin = data.GetProperty("Coin");
            coin.SetValue(null, (int)coin.GetValue(null) + coins);
            return;
        }
    }
}
