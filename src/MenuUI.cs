/*
 * Main-menu button handlers that pass each press on to the game, shop or options objects, or open
 * and close the exit confirmation popup and quit the application.
 */
using UnityEngine;

public class MenuUI : GameUI
{
    public Game game;
    public ShopItemUI shopItem;
    public ShopCoinUI shopCoin;
    public OptionsUI options;
    public DailyMissionUI achievements;
    public GameObject confirmExit;
    public TweenScale exitTweener;

    public void LoadEndless()
    {
        game.LoadGameplay(Game.GameplayMode.ENDLESS, -1, -1);
    }

    public void OpenShop()
    {
        shopItem.ShowShop();
    }

    public void ShowOptions()
    {
        options.Show();
    }

    public void ShowConfirmExit()
    {
        confirmExit.SetActive(true);
        // Rewinding before playing makes the scale tween start over each time the popup opens.
        exitTweener.ResetToBeginning();
        exitTweener.PlayForward();
    }

    public void HideConfirmExit()
    {
        confirmExit.SetActive(false);
    }

    public void Exit()
    {
        Application.Quit();
    }
}
