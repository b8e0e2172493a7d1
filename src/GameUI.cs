/*
 * Base panel that shows or hides its ShowPanel object.
 */
using UnityEngine;

public class GameUI : MonoBehaviour
{
    public GameObject ShowPanel;

    public void Show()
    {
        ShowPanel.SetActive(true);
    }
    public void Hide()
    {
        ShowPanel.SetActive(false);
    }
}
