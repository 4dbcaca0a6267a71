// Stand-in for NGUI: UISprite (a widget showing one sprite of an atlas), UIAtlas (the list of the sprites of
// an atlas texture) and UISpriteData (one sprite's size and padding in the atlas). Data only; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = string.Empty;

    /// <summary>The atlas's sprite named spriteName, or null when there is no atlas or no such sprite.</summary>
    public UISpriteData GetAtlasSprite()
    {
        if (atlas == null || string.IsNullOrEmpty(spriteName))
        {
            return null;
        }
        return atlas.GetSprite(spriteName);
    }

    /// <summary>Takes the atlas sprite's size plus its padding as the widget's size; without one nothing changes.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData sprite = GetAtlasSprite();
        if (sprite != null)
        {
            width = sprite.width + sprite.paddingLeft + sprite.paddingRight;
            height = sprite.height + sprite.paddingTop + sprite.paddingBottom;
        }
    }
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    /// <summary>The sprite of that name, or null.</summary>
    public UISpriteData GetSprite(string name)
    {
        if (spriteList == null || string.IsNullOrEmpty(name))
        {
            return null;
        }
        foreach (UISpriteData sprite in spriteList)
        {
            if (sprite != null && sprite.name == name)
            {
                return sprite;
            }
        }
        return null;
    }
}

[Serializable]
public class UISpriteData
{
    public string name = string.Empty;
    public int width;
    public int height;
    public int paddingLeft;
    public int paddingRight;
    public int paddingTop;
    public int paddingBottom;
}
