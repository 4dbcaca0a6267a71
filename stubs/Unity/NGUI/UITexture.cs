// Stand-in for NGUI: UITexture, a widget showing a whole texture, drawn with a material and shader of its own
// or the texture's alone. Data only; nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMaterial;
    [SerializeField] Shader mShader;

    /// <summary>The texture set on the widget, else its material's main texture.</summary>
    public Texture mainTexture
    {
        get
        {
            if (mTexture != null)
            {
                return mTexture;
            }
            return mMaterial != null ? mMaterial.mainTexture : null;
        }
        set { mTexture = value; }
    }

    public Material material
    {
        get { return mMaterial; }
        set { mMaterial = value; }
    }

    /// <summary>The shader set on the widget, else its material's, else NGUI's usual "Unlit/Transparent Colored".</summary>
    public Shader shader
    {
        get
        {
            if (mShader != null)
            {
                return mShader;
            }
            if (mMaterial != null && mMaterial.shader != null)
            {
                return mMaterial.shader;
            }
            return Shader.Find("Unlit/Transparent Colored");
        }
        set { mShader = value; }
    }

    /// <summary>Takes the texture's size as the widget's size; without a texture nothing changes.</summary>
    public override void MakePixelPerfect()
    {
        Texture texture = mainTexture;
        if (texture != null)
        {
            width = texture.width;
            height = texture.height;
        }
    }
}
