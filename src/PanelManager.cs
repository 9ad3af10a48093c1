using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns the NGUI menu: a stack of panels, the dialogs shown over the top panel, the shared top and
/// bottom bars, tip line and load spinner, the designer values and the special offers.
/// Each opened panel is a fresh copy, live under the PanelManager, of its template in m_pPanels
/// (one per PanelNames, kept out of the running scene as a prefab is): it gets Initialize(this) and
/// its AsyncInit, which turns it on. Covered panels are turned off and stay on the stack; a panel
/// that is left is turned off and destroyed, and the one below comes back on.
/// </summary>
public class PanelManager : MonoBehaviour
{
    public enum PanelNames
    {
        BLANK = 0,
        MainMenu,
        Race,
        Garage,
        GarageUpgrade,
        GarageTuning,
        GaragePaint,
        Results,
        Game = 8,
        UnrankedRace,
        WorldChampionships,
        WorldRecords,
        RankedLobby,
        RankedRace,
        Friends,
        Leaderboard,
        LeaderboardName,
        CurrencyShop,
        SettingsMenu,
        Stats,
        Help,
        Credits,
        CrossSell
    }

    static PanelManager sInstance;
    public static PanelManager Instance { get { return sInstance; } }

    public IBasePanel[] m_pPanels;
    public DialogManager m_pDialogManager;
    public DesignerTools designerTools;

    public GameObject m_pTopBar;
    public GameObject m_pBottomBar;
    public PanelButton m_pBackButton;
    public PanelButton m_pCurrencyShopButton;
    public MoneyReadout m_pMoneyReadout;
    public UILabel m_pTipText;
    public UISprite m_pTipSprite;
    public LoadingSpinner m_pLoadSpinner;

    public string leaderboardNameSelected;
    public PanelNames raceTypeSelected;

    List<IBasePanel> m_pStack = new List<IBasePanel>();
    SpecialOfferManager m_pSpecialOfferManager;

    /// <summary>
    /// The panel on top of the stack, null before the first one opens.
    /// </summary>
    public IBasePanel CurrentPanel { get { return m_pStack.Count > 0 ? m_pStack[m_pStack.Count - 1] : null; } }

    /// <summary>
    /// The world area the UI camera shows: orthographic size 1, so the screen is 2 units high and
    /// centred on the origin.
    /// </summary>
    public Bounds CameraWorldBounds
    {
        get { return new Bounds(Vector3.zero, new Vector3(2f * Screen.width / Screen.height, 2f, 0f)); }
    }

    void Awake()
    {
        sInstance = this;
        if (designerTools == null)
        {
            designerTools = GetComponent<DesignerTools>();
        }
        m_pSpecialOfferManager = gameObject.AddComponent<SpecialOfferManager>();
    }

    void Start()
    {
        m_pDialogManager.Initialize();
        m_pSpecialOfferManager.Initialize();
    }

    public void OpenPanel(PanelNames name)
    {
        if (CurrentPanel != null)
        {
            CurrentPanel.TurnOff();
        }
        Push(name);
    }

    /// <summary>
    /// With cleanSlate the stack is cleared down to its first panel first (see OpenCleanSlatePanel).
    /// </summary>
    public void OpenPanel(PanelNames name, bool cleanSlate)
    {
        if (cleanSlate)
        {
            OpenCleanSlatePanel(name);
        }
        else
        {
            OpenPanel(name);
        }
    }

    /// <summary>
    /// Leaves every panel above the first one (the main menu), then opens the panel over it, or
    /// turns the first one back on when it is that panel.
    /// </summary>
    public void OpenCleanSlatePanel(PanelNames name)
    {
        while (m_pStack.Count > 1)
        {
            Pop();
        }
        if (CurrentPanel != null && CurrentPanel.mPanelName == name)
        {
            CurrentPanel.TurnOn();
        }
        else
        {
            OpenPanel(name);
        }
    }

    public void ReplacePanel(PanelNames name)
    {
        Pop();
        Push(name);
    }

    /// <summary>
    /// The first panel cannot be left.
    /// </summary>
    public void GoBack()
    {
        if (m_pStack.Count < 2)
        {
            return;
        }
        Pop();
        CurrentPanel.TurnOn();
    }

    void Push(PanelNames name)
    {
        IBasePanel template = null;
        foreach (IBasePanel p in m_pPanels)
        {
            if (p != null && p.mPanelName == name)
            {
                template = p;
            }
        }
        if (template == null)
        {
            Debug.LogError("PanelManager: no panel " + name);
            return;
        }
        GameObject go = (GameObject)Instantiate(template.gameObject);
        go.name = template.name;
        go.transform.parent = transform;
        go.active = true;

        IBasePanel panel = go.GetComponent<IBasePanel>();
        m_pStack.Add(panel);
        panel.Initialize(this);
        StartCoroutine(InitPanel(panel));
    }

    /// <summary>
    /// The base AsyncInit turns the panel on; a panel whose own AsyncInit does not (the garage's)
    /// is turned on here once it has run, unless another panel has come over it meanwhile. TurnOn
    /// binds the shared back button to the panel, so that tells whether it is on.
    /// </summary>
    IEnumerator InitPanel(IBasePanel panel)
    {
        yield return panel.AsyncInit();

        if (panel != null && CurrentPanel == panel && (m_pBackButton.m_pCallback == null || m_pBackButton.m_pCallback.Target != (object)panel))
        {
            panel.TurnOn();
        }
    }

    void Pop()
    {
        IBasePanel top = CurrentPanel;
        if (top == null)
        {
            return;
        }
        m_pStack.RemoveAt(m_pStack.Count - 1);
        top.TurnOff();
        Destroy(top.gameObject);
    }

    /// <summary>
    /// The dialog is created over the top panel; null when no panel is open.
    /// </summary>
    public IDialog OpenDialog(IDialogInfo info, DialogManager.DialogTypes type)
    {
        if (CurrentPanel == null)
        {
            Debug.LogError("PanelManager: no panel for dialog " + type);
            return null;
        }
        return m_pDialogManager.CreateDialog(CurrentPanel, info, type);
    }

    public void CloseDialog(IDialog dialog)
    {
        m_pDialogManager.CloseDialog(dialog);
    }

    public void UpdateMoneyReadout(int soft, int hard)
    {
        m_pMoneyReadout.UpdateMoneyReadout(soft, hard);
    }

    public void BringUpLoadSpinner(bool on)
    {
        m_pLoadSpinner.Active = on;
    }

    public void OpenSpecialOffer(PlayerCar car, SpecialOfferManager.SpecialOfferClicked callback, bool overpowered)
    {
        m_pSpecialOfferManager.BringUpOffer(car, callback, overpowered);
    }

    public void OpenUpCarOfferAgain(SpecialOfferManager.SpecialOfferClicked callback)
    {
        m_pSpecialOfferManager.BringUpCarOfferAgain(callback);
    }

    public PlayerCar.eUpgrades GetOfferUpgrade()
    {
        return m_pSpecialOfferManager.GetOfferUpgrade();
    }
}
