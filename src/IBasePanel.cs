/*
 * Base class for screen panels. Initialize wires each child PanelButton to HandleClick and makes
 * every widget transparent, and TurnOn activates the object and starts a fade-in. The per-frame
 * Update drives the fade and watches for Escape. Fade state lives in bIsFading, bFadingIn and
 * m_fStartTime: FadeStart sets it, FadeUpdate advances it, and FadeEnded clears it, hides the
 * object after a fade-out and runs the stored callback. Navigation and the shared bars, tip and
 * spinner all go through the PanelManager passed to Initialize, so Initialize must run before any
 * of them.
 */
using UnityEngine;
using System.Collections;

public class IBasePanel : MonoBehaviour
{

    public delegate void TransitionOverCallback();
    public PanelManager.PanelNames mPanelName;
    protected PanelManager m_pPanelManager;
    protected UIPanel m_pPanelComponent;
    protected bool m_bAsyncLoadingEnded;

    /// <summary>
    /// Held only for the current fade; a new FadeStart replaces it, and FadeEnded calls it and then
    /// clears it.
    /// </summary>
    protected TransitionOverCallback m_pTransitionCallback;

    /// <summary>
    /// Seconds a fade takes, measured in unscaled real time, so a change to Time.timeScale does not
    /// slow or stop it.
    /// </summary>
    public float m_fFadeDuration = 0.5f;
    float m_fStartTime;

    protected UIWidget[] m_pWidgets;
    bool bIsFading = false, bFadingIn = false;
	
	int m_iReferenceCount = 0;
	public int ReferenceCount { get { return m_iReferenceCount; } set { m_iReferenceCount = value; } }

    public virtual void Initialize(PanelManager pPanelManager)
    {
        m_pPanelManager = pPanelManager;
        m_pPanelComponent = gameObject.GetComponent<UIPanel>();

        PanelButton[] pPanelButtons = gameObject.GetComponentsInChildren<PanelButton>();

        foreach (PanelButton pButton in pPanelButtons)
        {
            if (null == pButton) continue;
            // Each child button reports clicks to the virtual HandleClick, so a subclass override
            // receives these clicks too.
            pButton.Initialize(new PanelButton.HandleClick(HandleClick));
        }

        m_pWidgets = GetComponentsInChildren<UIWidget>();
		
        // Widgets start fully transparent so the first TurnOn fades them in from invisible.
        foreach (UIWidget w in m_pWidgets)
        {
            Color c = w.color;
            c.a = 0.0f;
            w.color = c;
        }

    }

    /// <summary>
    /// Marks loading as ended under a lock on this panel, turns the panel on, then yields one frame
    /// and ends.
    /// </summary>
    public virtual IEnumerator AsyncInit()
    {
        lock (this)
        {
            m_bAsyncLoadingEnded = true;
        }

        TurnOn();

        yield return null;
    }

    void OpenCleanSlate(PanelManager.PanelNames panelName)
    {
        m_pPanelManager.OpenCleanSlatePanel(panelName);
    }

    public virtual void Open(PanelManager.PanelNames panelName)
    {
        m_pPanelManager.OpenPanel(panelName);
    }

    public virtual void ReplacePanel(PanelManager.PanelNames panelName)
    {
        m_pPanelManager.ReplacePanel(panelName);
    }

    public virtual void GoBack()
    {
        m_pPanelManager.GoBack();
    }

    public virtual void TurnOn()
    {
        NGUITools.SetActive(gameObject, true);
        // The shared back and shop buttons are rebound each time a panel turns on, so their clicks
        // go to whichever panel turned on last.
        m_pPanelManager.m_pBackButton.Initialize(HandleClick);
        m_pPanelManager.m_pCurrencyShopButton.Initialize(HandleClick);
        FadeStart(true, null);
    }

    public virtual void TurnOff()
    {
        FadeStart(false, null);
    }

    public virtual void TurnOff(TransitionOverCallback callback)
    {
        FadeStart(false, callback);
    }

    public virtual void FadeStart(bool bFadeIn, TransitionOverCallback callback)
    {
        // Calling this during a fade restarts timing from now and drops the earlier callback
        // without running it.
        m_pTransitionCallback = callback;
        bIsFading = true;
        bFadingIn = bFadeIn;
        m_fStartTime = Time.realtimeSinceStartup;
    }

    public virtual void FadeEnded()
    {
        if (!bFadingIn)
            NGUITools.SetActive(gameObject, false);

        if (m_pTransitionCallback != null)
        {
            m_pTransitionCallback();
        }

        m_pTransitionCallback = null;
        bIsFading = false;

        // ensure that we are full alpha now
        foreach (UIWidget w in m_pWidgets)
        {
            // After a fade-out this leaves the now inactive widgets opaque; the first FadeUpdate
            // of the next fade-in sets their alpha back near zero.
            Color c = w.color;
            c.a = 1.0f;
            w.color = c;
        }
    }

    public virtual void UpdateScreen()
    {
        // Escape goes back like the back button, but without the sound that HandleClick plays.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GoBack();
        }

        FadeUpdate();
    }

    protected void FadeUpdate()
    {
        if (bIsFading)
        {
            float fPercent = 0.0f;

            // Example with the default 0.5 s: 0.2 s after FadeStart the ratio is 0.4, and a
            // fade-out turns that into alpha 0.6.
            fPercent = Mathf.Clamp01((Time.realtimeSinceStartup - m_fStartTime) / m_fFadeDuration);

            if (!bFadingIn)
                fPercent = 1.0f - fPercent;

            float fPos = fPercent;

            foreach (UIWidget w in m_pWidgets)
            {
                Color c = w.color;
                c.a = fPos;
                w.color = c;
            }

            // we have finished
            if (bFadingIn && fPercent >= 0.99f)
            {
                // A fade-in ends at 0.99 (0.495 s at the default duration); a fade-out ends once
                // alpha is 0.001 or less.
                FadeEnded();
            }

            if (!bFadingIn && fPercent <= 0.001f)
            {
                FadeEnded();
            }

        }
    }

    /// <summary>
    /// Dispatches on the PanelButton code; for the panel, replace and pop-up shop codes nValue is
    /// cast to a PanelName, and unknown codes do nothing.
    /// </summary>
    public virtual void HandleClick(int nClick, int nValue)
    {
        switch (nClick)
        {
            case PanelButton.BUTTON_PANEL:
                {
                    AudioManager.Play("button_tap");
                    Open((PanelManager.PanelNames)nValue);
                }
                break;
            case PanelButton.BUTTON_GO_HOME:
                {
                    AudioManager.Play("button_tap");
                    OpenCleanSlate(PanelManager.PanelNames.Race);
                }
                break;
            case PanelButton.BUTTON_BACK:
                {
                    AudioManager.Play("negative2");
                    GoBack();
                }
                break;
            case PanelButton.BUTTON_REPLACE:
                {
                    AudioManager.Play("button_tap");
                    ReplacePanel((PanelManager.PanelNames)nValue);
                }
                break;
            case PanelButton.BUTTON_POP_UP_SHOP:
                {
                    AudioManager.Play("button_tap");
                    Open((PanelManager.PanelNames)nValue);
                }
                break;
        }
    }

    public void UpdateMoneyReadout(int soft, int hard)
    {
        m_pPanelManager.UpdateMoneyReadout(soft, hard);
    }

    /// <summary>
    /// The top bar itself is always shown; the flags only toggle the back button and readout, and
    /// the readout gets OnActivate even when hidden.
    /// </summary>
    public virtual void BringInTopBar(bool showBackButton = true, bool showMoneyReadout = false)
    {
        NGUITools.SetActive(m_pPanelManager.m_pTopBar.gameObject, true);
        NGUITools.SetActive(m_pPanelManager.m_pBackButton.gameObject, showBackButton);
        NGUITools.SetActive(m_pPanelManager.m_pMoneyReadout.gameObject, showMoneyReadout);
        m_pPanelManager.m_pMoneyReadout.OnActivate();
    }

    public virtual void BringInBottomBar()
    {
        NGUITools.SetActive(m_pPanelManager.m_pBottomBar.gameObject, true);
    }

    public virtual void RemoveTopBar()
    {
        NGUITools.SetActive(m_pPanelManager.m_pTopBar.gameObject, false);
        NGUITools.SetActive(m_pPanelManager.m_pBackButton.gameObject, false);
        NGUITools.SetActive(m_pPanelManager.m_pMoneyReadout.gameObject, false);
        m_pPanelManager.m_pMoneyReadout.OnDeactivate();
    }

    public virtual void RemoveBottomBar()
    {
        NGUITools.SetActive(m_pPanelManager.m_pBottomBar.gameObject, false);
    }

    protected void BringInTip()
    {
        NGUITools.SetActive(m_pPanelManager.m_pTipText.gameObject, true);
        NGUITools.SetActive(m_pPanelManager.m_pTipSprite.gameObject, true);
        m_pPanelManager.m_pTipText.text = InfoGuideManager.Instance.GetNextTip();
    }

    protected void RemoveTip()
    {
        NGUITools.SetActive(m_pPanelManager.m_pTipText.gameObject, false);
        NGUITools.SetActive(m_pPanelManager.m_pTipSprite.gameObject, false);
    }
    protected void BringInLoadSpinner(bool active)
    {
        m_pPanelManager.BringUpLoadSpinner(active);
    }

    public virtual void Start()
    {
        gameObject.tag = "screen";
    }

    public virtual void Update()
    {
        UpdateScreen();
    }
}
