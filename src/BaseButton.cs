using UnityEngine;

/// <summary>
/// Base tk2d button with a text label, numeric and string IDs and a switch that stops input
/// handling.
/// </summary>
public class BaseButton : tk2dButton
{
    #region Members

    public tk2dTextMesh textMesh;
    public int ID;
    public string sID;

    public bool bIsResponsive = true;

    private bool isUsingText = true;

    #endregion

    #region Public Methods

    public void SetPosition(float x, float y, float z = 2f)
    {
        // The converted z is replaced by the caller's z, so depth is always what was asked for.
        Vector3 pos = GUIManager.ConvertScreenToUICamera(x, y, z);
        pos.z = z;
        this.gameObject.transform.localPosition = pos;
    }

    //between 0 and 1 for left to right and top to bottom
    public void SetRelativePosition(float x, float y)
    {
        SetRelativePosition(x, y, 2);
    }

    //between 0 and 1 for left to right and top to bottom
    public void SetRelativePosition(float x, float y, float z)
    {
        if (x > 1 || x < 0 || y > 1 || y < 0)
        {
            Debug.Log("Warning: Coordinates are outside of the screen space");
        }

        // y is flipped because 0 means the top here, while screen y grows upward; e.g. y = 0.25 on
        // a 800 px screen gives 600 px.
        SetPosition(GUIManager.screenWidth * x, GUIManager.screenHeight - (GUIManager.screenHeight * y), z);
    }

    //between 0 and 1 for left to right and top to bottom
    public void SetRelativePosition(Vector2 position)
    {
        SetRelativePosition(position.x, position.y);
    }

    public void SetPosition(Vector2 position)
    {
        SetPosition(position.x, position.y, 2);
    }

    #region Setters
    //Scales the button, adjusted for screen size
    public void SetScale(float x, float y, float z = 1f)
    {
        // Scales by the vertical screen factor only, so square icons stay square and grow or shrink
        // with the screen; with a ratio of exactly 1 the scale is left unchanged.
        float fRatio = GUIManager.Instance.screenScaleY;//assume height is more important than width (e.g. for square icons)
        if (GUIManager.Instance.screenRatio != 1.0f)
        {
            x *= fRatio;
            y *= fRatio;
        }
        this.gameObject.transform.localScale = new Vector3(x, y, z);
    }
    #endregion
    #endregion

    public virtual void Select()
    {
        //for overloading
    }

    public virtual void Deselect()
    {
        //for overloading
    }

    #region Mono Behavior Methods

    public override void OnEnable()
    {
        base.OnEnable();
        if (textMesh != null)
        {
            // The text mesh is switched on or off to match isUsingText each time the button is
            // enabled.
            textMesh.enabled = isUsingText;
        }
    }

    public void OnDisable()
    {

    }

    public void SetText(string txt)
    {
        if (isUsingText)
        {
            // Assumes textMesh is assigned whenever isUsingText is true.
            textMesh.text = txt;
            textMesh.Commit();
        }
    }

    public virtual void Initialize()
    { 
        
    }

    protected override void Update ()
    {
        if(bIsResponsive)
        {
            // With bIsResponsive false the tk2d Update is skipped, so the button ignores touches
            // but stays visible.
            base.Update();
        }
    }

    #endregion
}
