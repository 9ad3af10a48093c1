// Stand-in for NGUI 2.x (the Unity UI plug-in): the widgets (UIWidget, UILabel, UISprite and its
// sliced/tiled/filled kinds, UITexture), UIAtlas and NGUIMath. Widgets keep their state (text,
// sprite name, colour with alpha, material, fill, UVs); nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    [SerializeField] Material mMat;

    // A widget without an assigned material gets one of its own on first use.
    public Material material
    {
        get
        {
            if (mMat == null)
                mMat = new Material(Shader.Find("Unlit/Transparent Colored"));
            return mMat;
        }
        set { mMat = value; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    // Sizes come from the art, of which there is none: nothing to adjust.
    public virtual void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    public string text = "";
    public Effect effectStyle = Effect.None;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    [SerializeField] UIAtlas mAtlas;

    // The host may assign the atlas; a sprite without one gets an atlas on its own object (the
    // atlas then carries the object's name).
    public UIAtlas atlas
    {
        get
        {
            if (mAtlas == null)
                mAtlas = GetComponent<UIAtlas>() ?? gameObject.AddComponent<UIAtlas>();
            return mAtlas;
        }
        set { mAtlas = value; }
    }
}

public class UISlicedSprite : UISprite
{
}

public class UITiledSprite : UISlicedSprite
{
}

public class UIFilledSprite : UISprite
{
    [SerializeField] float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UITexture : UIWidget
{
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIAtlas : MonoBehaviour
{
    public enum Coordinates { Pixels, TexCoords }

    public class Sprite
    {
        public string name;
        public Rect inner;
    }

    public Coordinates coordinates = Coordinates.Pixels;
    [SerializeField] Texture mTexture;
    readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    public Texture texture
    {
        get
        {
            if (mTexture == null)
                mTexture = new Texture2D(1024, 1024, TextureFormat.RGBA32, false);
            return mTexture;
        }
        set { mTexture = value; }
    }

    // The atlas has no sprite table: any name gives a sprite covering the whole texture, the same
    // object each time.
    public Sprite GetSprite(string name)
    {
        Sprite sprite;
        if (!sprites.TryGetValue(name ?? "", out sprite))
        {
            Rect whole = coordinates == Coordinates.Pixels ? new Rect(0f, 0f, texture.width, texture.height) : new Rect(0f, 0f, 1f, 1f);
            sprite = new Sprite { name = name, inner = whole };
            sprites[name ?? ""] = sprite;
        }
        return sprite;
    }
}

public static class NGUIMath
{
    // Pixel rectangle (rows counted from the top) to 0..1 texture coordinates (from the bottom).
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        if (width == 0 || height == 0)
            return rect;
        float xMin = rect.xMin / width;
        float xMax = rect.xMax / width;
        float yMin = 1f - rect.yMax / height;
        float yMax = 1f - rect.yMin / height;
        return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
    }
}
