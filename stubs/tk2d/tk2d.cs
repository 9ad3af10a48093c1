// Stand-in for 2D Toolkit 1.x (tk2d, the Unity 2D sprite plug-in) as this game carried it: sprites
// with collections and ids, sliced sprites, text meshes and buttons. The button's Start/OnEnable/
// Update are virtual and its sprite and UpdateSpriteIds reachable, as the game's BaseButton needs.
// Touches arrive as the NGUI-style messages the host sends: OnPress(bool) and OnClick().
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
    public string name;
    // Corners in texture coordinates: bottom-left, top-left, bottom-right, top-right.
    public Vector2[] uvs;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    public string spriteCollectionName
    {
        get { return name; }
    }

    // There is no art: an unknown name gets the next id, and the same id every later time.
    public int GetSpriteIdByName(string name)
    {
        for (int i = 0; i < spriteDefinitions.Length; ++i)
        {
            if (spriteDefinitions[i].name == name)
                return i;
        }
        int id = spriteDefinitions.Length;
        System.Array.Resize(ref spriteDefinitions, id + 1);
        spriteDefinitions[id] = new tk2dSpriteDefinition
        {
            name = name,
            uvs = new Vector2[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 0f), new Vector2(1f, 1f) },
        };
        return id;
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] tk2dSpriteCollectionData mCollection;
    public int spriteId;

    // A sprite without an assigned collection gets one on its own object (named like the object).
    public tk2dSpriteCollectionData collection
    {
        get
        {
            if (mCollection == null)
                mCollection = GetComponent<tk2dSpriteCollectionData>() ?? gameObject.AddComponent<tk2dSpriteCollectionData>();
            return mCollection;
        }
        set { mCollection = value; }
    }

    public int GetSpriteIdByName(string name)
    {
        return collection.GetSpriteIdByName(name);
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(50f, 50f);
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";

    // Rebuilds the text mesh from `text`; there is no mesh here.
    public void Commit()
    {
    }
}

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public event ButtonHandlerDelegate ButtonDownEvent;
    public event ButtonHandlerDelegate ButtonUpEvent;
    public event ButtonHandlerDelegate ButtonPressedEvent;

    public string buttonDownSprite = "button_down";
    public string buttonUpSprite = "button_up";
    public string buttonPressedSprite = "button_up";

    protected tk2dBaseSprite sprite;
    int buttonDownSpriteId = -1;
    int buttonUpSpriteId = -1;
    int buttonPressedSpriteId = -1;

    // Touches received since the last frame; Update acts on them (a subclass that skips
    // base.Update ignores touches) and LateUpdate drops what was not acted on.
    enum TouchKind { Down, Up, Click }
    readonly List<TouchKind> touches = new List<TouchKind>();

    public virtual void Start()
    {
        if (sprite == null)
            sprite = GetComponent<tk2dBaseSprite>();
        UpdateSpriteIds();
    }

    public virtual void OnEnable()
    {
        if (sprite != null && buttonUpSpriteId != -1)
            sprite.spriteId = buttonUpSpriteId;
    }

    public void UpdateSpriteIds()
    {
        if (sprite == null)
            return;
        buttonDownSpriteId = string.IsNullOrEmpty(buttonDownSprite) ? -1 : sprite.GetSpriteIdByName(buttonDownSprite);
        buttonUpSpriteId = string.IsNullOrEmpty(buttonUpSprite) ? -1 : sprite.GetSpriteIdByName(buttonUpSprite);
        buttonPressedSpriteId = string.IsNullOrEmpty(buttonPressedSprite) ? -1 : sprite.GetSpriteIdByName(buttonPressedSprite);
    }

    void OnPress(bool isDown)
    {
        touches.Add(isDown ? TouchKind.Down : TouchKind.Up);
    }

    // A tap: down, pressed and up, in that order.
    void OnClick()
    {
        touches.Add(TouchKind.Click);
    }

    protected virtual void Update()
    {
        TouchKind[] pending = touches.ToArray();
        touches.Clear();
        foreach (TouchKind touch in pending)
        {
            if (touch != TouchKind.Up)
                Raise(ButtonDownEvent, buttonDownSpriteId);
            if (touch == TouchKind.Click)
                Raise(ButtonPressedEvent, buttonPressedSpriteId);
            if (touch != TouchKind.Down)
                Raise(ButtonUpEvent, buttonUpSpriteId);
        }
    }

    void LateUpdate()
    {
        touches.Clear();
    }

    void Raise(ButtonHandlerDelegate handler, int spriteIdToShow)
    {
        if (sprite != null && spriteIdToShow != -1)
            sprite.spriteId = spriteIdToShow;
        if (handler != null)
            handler(this);
    }
}
