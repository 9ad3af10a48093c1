using System;

using UnityEngine;

/// <summary>
/// Dialog with a title, text and two sliced buttons; it can also take text from the on-screen
/// keyboard.
/// </summary>
public class DialogBox : MonoBehaviour
{
    public SlicedButton button1;        // Used for SAVE button
    public SlicedButton button2;        // Used for CANCEL button
    public tk2dSlicedSprite sprite;
    public tk2dTextMesh titleMesh;
    public tk2dTextMesh textMesh;

    public bool openKeyboard = false;

    private DialogBoxDelegate boxDelegate;

    public int ID = 0;

    private TouchScreenKeyboard mKeyboard = null;

	void Start()
	{

    }

    void Update()
    {
        if (mKeyboard != null)
        {
            // Copies the keyboard text to the dialog on every frame, and from there to the
            // delegate's InputText.
            SetText(mKeyboard.text);

            if (mKeyboard.done)
            {
                // The reference is dropped once the keyboard is done, so the last text is kept and
                // later frames stop polling.
                mKeyboard = null;
            }
        }
    }

    /// <summary>
    /// Initialize the Delegate - Set callback functions to manage dialog events
    /// </summary>
    /// <param name="del"></param>
    public void Initialize(DialogBoxDelegate del)
    {
        boxDelegate = del;
    }

    public void SetPosition(float x, float y)
    {
        // Dialogs are placed at depth 15, behind their buttons which are at 10.
        this.gameObject.transform.localPosition = GUIManager.ConvertScreenToUICamera(x, y, 15f);
    }

    public void SetPosition(Vector2 position)
    {
        SetPosition(position.x, position.y);
    }

    public void SetDimensionsInPixels(float x, float y)
    {
        sprite.dimensions = new Vector2(x, y);
    }

    public void SetupButtonOne(string str, float percentWidth, float percentHeight)
    {
        button1.textMesh.text = str;
        button1.textMesh.Commit();

        tk2dSlicedSprite s = button1.GetComponent<tk2dSlicedSprite>();
        // Fixed size of 100 by 50; position is a fraction of the screen size, with y measured from
        // the bottom.
        s.dimensions = new Vector2(100f, 50f);
        button1.transform.localPosition = GUIManager.ConvertScreenToUICamera(GUIManager.screenWidth * percentWidth, GUIManager.screenHeight * percentHeight, 10f);
    }

    public void SetupButtonTwo(string str, float percentWidth, float percentHeight)
    {
        button2.textMesh.text = str;
        button2.textMesh.Commit();

        tk2dSlicedSprite s = button2.GetComponent<tk2dSlicedSprite>();
        s.dimensions = new Vector2(100f, 50);
        button2.transform.localPosition = GUIManager.ConvertScreenToUICamera(GUIManager.screenWidth * percentWidth, GUIManager.screenHeight * percentHeight, 10f);
    }

    public void SetTitle(string str)
    {
        if (str == null)
        {
            str = string.Empty;
        }

        // Null is turned into an empty string before this check, so a missing titleMesh is the
        // only reason for an early return.
        if (titleMesh == null) return;

        titleMesh.text = str;
        titleMesh.Commit();
    }

    public void SetText(string str)
    {
        if (str == null)
        {
            str = string.Empty;
        }

        if (textMesh == null) return;

        textMesh.text = str;
        textMesh.Commit();

        if (boxDelegate != null)
        {
            boxDelegate.InputText = str;
        }
    }

    public void EnableKeyboard(bool enable)
    {
        if (enable)
        {
            // Opens the keyboard only on Android and iPhone; on other platforms input text comes
            // only from SetText.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                mKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
            }
        }
    }

    public void Active(bool show)
    {
        // Showing the dialog opens the keyboard only when openKeyboard is set; hiding it does not
        // close an open keyboard.
        this.gameObject.SetActiveRecursively(show);
        EnableKeyboard(show && openKeyboard);
    }
}

/// <summary>
/// Class for callback functions for DialogBox.  Pass this to DialogBox to provide callbacks for specific events
/// </summary>
public class DialogBoxDelegate
{
    /// <summary>
    /// Callback functions for dialog events
    /// </summary>
    [HideInInspector]
    public delegate void DialogCallbackType();
    /// <summary>
    /// Holds the texts and callbacks for a DialogBox; every callback is optional and skipped when
    /// null.
    /// </summary>
    [HideInInspector]
    private DialogCallbackType dialogOnBringUp;     //Callback for showing dialog
    [HideInInspector]
    private DialogCallbackType dialogOnDismiss;     //Callback for dissmissing the dialog
    [HideInInspector]
    private DialogCallbackType dialogOnClickOne;    //Button One Callback (Used for SAVE)
    [HideInInspector]
    private DialogCallbackType dialogOnClickTwo;    //Button Two Callback (Used for CANCEL)

    /// <summary>
    /// All Private Members
    /// </summary>
    private string mTitle;      //Title of the dialog
    private string mMessage;    //Message to display on the dialog
    private string mButtonOneTxt;   //Used to set the text of button one
    private string mButtonTwoTxt;   //Used to set the text of button two
    private string mInputText;      //If using an input box, setting this will set it in the dialog

    public string Title
    {
        get { return this.mTitle; }
        set { this.mTitle = value; }
    }

    public string Message
    {
        get { return this.mMessage; }
        set { this.mMessage = value; }
    }

    public string ButtonOneTxt
    {
        get { return this.mButtonOneTxt; }
        set { this.mButtonOneTxt = value; }
    }

    public string ButtonTwoTxt
    {
        get { return this.mButtonTwoTxt; }
        set { this.mButtonTwoTxt = value; }
    }

    public string InputText
    {
        get { return this.mInputText; }
        set { this.mInputText = value; }
    }

    public void SetupDelegate(string title, string message, 
                                string btnOneTxt, string btnTwoTxt)
    {
        mTitle = title;
        mMessage = message;

        mButtonOneTxt = btnOneTxt;
        mButtonTwoTxt = btnTwoTxt;
    }

    /// <summary>
    /// Set callback functions for dialog events
    /// </summary>
    /// <param name="onBringUp">Callback function when the dialog is displayed</param>
    /// <param name="onDismiss">Callback function when the dialog is hidden or shown with different properties</param>
    /// <param name="onClickOne">Callback function when button one is pressed</param>
    /// <param name="onClickTwo">Callback function when button two is pressed</param>
    public void DialogConnectCallback(DialogCallbackType onBringUp, DialogCallbackType onDismiss,
                                            DialogCallbackType onClickOne, DialogCallbackType onClickTwo)
    {
        // Replaces all four callbacks at once; passing null turns that event off.
        dialogOnBringUp = onBringUp;
        dialogOnDismiss = onDismiss;
        dialogOnClickOne = onClickOne;
        dialogOnClickTwo = onClickTwo;
    }

    public void OnBringUp()
    {
        if (dialogOnBringUp != null)
        {
            dialogOnBringUp();
        }
    }

    public void OnDismiss()
    {
        if (dialogOnDismiss != null)
        {
            dialogOnDismiss();
        }
    }

    public void OnClickOne()
    {
        if (dialogOnClickOne != null)
        {
            dialogOnClickOne();
        }
    }

    public void OnClickTwo()
    {
        if (dialogOnClickTwo != null)
        {
            dialogOnClickTwo();
        }
    }
}
