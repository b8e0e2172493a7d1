/*
 * Coin shop panel that keeps its coin label in step with PersistenData through the OnCoinChange
 * event. It binds each pack button to the data entry at the same index and credits coins when the
 * IAPManager reports a successful purchase.
 */
using UnityEngine;

public class ShopCoinUI : GameUI {
    public UILabel lbCoin;
    public InappCoinData[] data;
    public ShopCoinPrefab[] prefabs;
    public GameObject coinTopRight;

    public IAPManager inappManager;
    public TweenScale tweener;

    /// <summary>
    /// Handlers are added here and removed in OnDestroy, so events stop reaching a destroyed panel.
    /// </summary>
    void Awake()
    {
        PersistenData.OnCoinChange += ShowCoin;
        inappManager.onPurchaseSuccess += OnPurchaseSuccess;
    }

    void OnDestroy()
    {
        PersistenData.OnCoinChange -= ShowCoin;
        inappManager.onPurchaseSuccess -= OnPurchaseSuccess;
    }

    void Start()
    {
        ShowCoin(PersistenData.Coin);
        BindCoinPack();
    }

    /// <summary>
    /// Declared with new, so this tweened version runs only when called through a ShopCoinUI
    /// reference.
    /// </summary>
    public new void Show()
    {
        base.Show();
        tweener.ResetToBeginning();
        tweener.PlayForward();
    }

    private void ShowCoin(int coin)
    {
        lbCoin.text = coin.ToString("0");
    }

    private void BindCoinPack()
    {
        for (int i = 0; i < prefabs.Length; i++)
        {
            prefabs[i].SetItem(data[i].coin, data[i].price, data[i].sku, this);
        }
    }

    public void PurchaseCoin(string sku)
    {
        inappManager.Purchase(sku);
    }

    private void OnPurchaseSuccess(string sku)
    {
        // Credits only the first pack whose sku matches; an unknown sku adds nothing.
        foreach (InappCoinData cd in data)
        {
            if (cd.sku == sku)
            {
                PersistenData.Coin += cd.coin;
                break;
            }
        }
    }

    public void ShowCoinTopRight(bool show)
    {
        coinTopRight.SetActive(show);
    }
}
