/*
 * BaseButton whose tk2d sliced sprite is resized with a floor: SetDimensions raises any width or
 * height below the current minimums up to those minimums. The minimums start at 100 by 60. They
 * can be set directly or grown from the label through SetTextDimensions. SetDimensionsByText sizes
 * the button from label length times a per-character width. Initialize runs lazily from the first
 * SetDimensions if it was not called earlier.
 */
using UnityEngine;

public class SlicedButton : BaseButton
{
    #region Members

    private tk2dSlicedSprite slicedSprite;
    private bool bInitialized = false;
    private float TextWidth = 24f;
    private float TextHeight = 60f;
    private float fMinWidth = 100f;
    private float fMinHeight = 60f;
    #endregion

    #region Public Methods

    public void Initialize()
    {
        // Guards against running twice, because SetDimensions calls back into Initialize while the
        // sprite is still missing; the flag is set before that call so the re-entry returns here.
        if (bInitialized) return;
        bInitialized = true;
        base.Initialize();
        slicedSprite = GetComponent<tk2dSlicedSprite>();
        SetDimensions(fMinWidth, fMinHeight);
    }

    public void SetTextDimensions(float textWidth, float textHeight)
    {
        TextWidth = textWidth;
        TextHeight = textHeight;

        int nLength = textMesh.text.Length;
        // Example: 8 characters at 24 each give 192, which replaces a minimum of 100; this path
        // only raises minimums.
        if (fMinWidth < (nLength * TextWidth))
        {
            fMinWidth = nLength * TextWidth;
        }
        if (fMinHeight < TextHeight)
        {
            fMinHeight = TextHeight;
        }
    }

    public void SetMinimumDimensions(float minWidth, float minHeight)
    {
        fMinWidth = minWidth;
        fMinHeight = minHeight;
    }

    public void SetDimensions(float x, float y)
    {
        if (slicedSprite == null)
        {
            Initialize();
        }

        if (x < fMinWidth)
        {
            x = fMinWidth;
        }
        if (y < fMinHeight)
        {
            y = fMinHeight;
        }

        if (slicedSprite != null)
        {
            slicedSprite.dimensions = new Vector2(x, y);
        }
    }

    public void SetDimensionsByText(float fBufferX = 0f, float fBufferY = 0f)
    {
        int nLength = textMesh.text.Length;    
        // With defaults, a 5-character label and no buffers request 120 by 60, which already meet
        // the 100 by 60 minimums.
        SetDimensions(nLength * TextWidth + fBufferX, TextHeight + fBufferY);   
    }
    #endregion

}
