// Stand-in for the NGUI interface library's widgets (UIWidget, UILabel, UISprite, UI2DSprite):
// they keep what they would draw. No atlas is loaded, so MakePixelPerfect keeps the size.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100, height = 100;

    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
    public float fillAmount = 1f;

    public void MakePixelPerfect()
    {
    }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}
