/*
 * Paints one daily reward cell by comparing its day with today: earlier days are green, today is
 * red and labelled Today, later days are grey.
 */
using UnityEngine;

public class DailyRewardPrefab : MonoBehaviour
{
    public UILabel lbDay, lbAmount;
    public UISprite spriteBG;

    public void SetItem(int amount, int day, int today)
    {
        if (day < today)
        {
            lbDay.text = "Day " + day;
            spriteBG.color = new Color32(38, 147, 40, 255);
        }
        else if (day == today)
        {
            lbDay.text = "Today";
            spriteBG.color = new Color32(219, 47, 80, 255);
        }
        else
        {
            lbDay.text = "Day " + day;
            spriteBG.color = Color.grey;
        }
        // The amount always shows a leading plus, as in +50.
        lbAmount.text = "+" + amount;
    }
}
