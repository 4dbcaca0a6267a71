// Stand-in for NGUI: UI2DSprite, a widget showing a Unity Sprite. Data only; nothing is drawn.
using UnityEngine;

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;

    /// <summary>Takes the sprite's rect size as the widget's size; without a sprite nothing changes.</summary>
    public override void MakePixelPerfect()
    {
        if (sprite2D != null)
        {
            width = Mathf.RoundToInt(sprite2D.rect.width);
            height = Mathf.RoundToInt(sprite2D.rect.height);
        }
    }
}
