/*
 * One coin pack button: SetItem shows the amount and price and keeps the store sku, which a click
 * sends to ShopCoinUI for purchase.
 */
using UnityEngine;

public class ShopCoinPrefab : MonoBehaviour {
    public UILabel lbAmount;
    public UILabel lbPrice;
    [SerializeField]
    string inapp_sku;

    private ShopCoinUI shopCoinUI;

	public void SetItem(int amount, float price, string sku, ShopCoinUI shopCoinUI)
    {
        lbAmount.text = "+" + amount.ToString("0");
        lbPrice.text = price.ToString("0.00") + "$";

        this.inapp_sku = sku;
        this.shopCoinUI = shopCoinUI;
	}

    public void ClickItem()
    {
        shopCoinUI.PurchaseCoin(inapp_sku);
    }
}
