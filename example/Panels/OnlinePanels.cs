// The online race, friends and leaderboard panels. Race buttons are PanelButtons named "Race" (the
// unranked and world-records ones carry BLANK, the ranked and friends ones Game), dial-in buttons
// "DialIn" (click kind Side, target Game). Radio groups hold one UIToggleButton per choice, named
// after it. The race length toggles start on (quarter mile), the classic/bracket ones off
// (Classic). List rows are templates kept beside the panel templates, out of the running scene, as
// prefabs are: the panels copy them into their grids.
using UnityEngine;
using Names = PanelManager.PanelNames;

/// <summary>
/// Build matches the panel's class, so each case fills only that panel's fields. A panel of any
/// other class falls through the switch and gets no children.
/// </summary>
class OnlinePanels : PanelPlaceholder
{
    public override Names[] Panels => new[] { Names.UnrankedRace, Names.WorldRecords, Names.RankedLobby, Names.RankedRace, Names.Friends, Names.Leaderboard, Names.LeaderboardName };

    public override void Build(IBasePanel panel)
    {
        GameObject go = panel.gameObject;
        switch (panel)
        {
            case UnrankedRacePanel p:
                p.m_pOpponentGrid = Radio(go, "m_pOpponentGrid", "Easy", "Medium", "Hard", "WagerRandom", "WagerExact");
                // There is one slot for "None" plus one per wager amount up to
                // Constants.MAX_UNRANKED_HARD_CURRENCY. If that constant were 3, the choices would
                // be None, Wager1, Wager2 and Wager3, with the array index equal to the amount.
                string[] wagers = new string[1 + Constants.MAX_UNRANKED_HARD_CURRENCY];
                wagers[0] = "None";
                for (int i = 1; i < wagers.Length; i++)
                    wagers[i] = "Wager" + i;
                p.m_pWagerMode = Placeholders.Child(go, "m_pWagerMode");
                // The wager grid sits under m_pWagerMode, not the panel. HostScreen.Walk stops at
                // an inactive object, so turning off m_pWagerMode hides the whole grid with it.
                p.m_pWagerGrid = Radio(p.m_pWagerMode, "m_pWagerGrid", wagers);
                p.m_pRaceLengthToggle = Toggle(go, "m_pRaceLengthToggle");
                RaceButtons(go, Names.BLANK);
                break;
            case WorldRecordsPanel p:
                p.m_pOpponentLengthRadio = Radio(go, "m_pOpponentLengthRadio", "HalfMile", "QuarterMile");
                // The array order (half mile, then quarter mile) follows the order of the radio's
                // choices above.
                p.m_UserDisplay = new[] { UserDisplay(go, "BestHalfMile"), UserDisplay(go, "BestQuarterMile") };
                // This panel has no dial-in button, so it sets its Race button directly instead of
                // calling RaceButtons.
                Placeholders.Child<PanelButton>(go, "Race").PanelTarget = Names.BLANK;
                break;
            case RankedLobbyPanel p:
                Placeholders.Child<PanelButton>(go, "RankedRace").PanelTarget = Names.RankedRace;
                break;
            case RankedRacePanel p:
                // The ranked row prefab is a template kept out of the running scene, like the
                // other list rows in this file.
                p.m_pRankedItem = Placeholders.Template<RankedItem>(p, "RankedItem");
                p.m_pRaceLengthToggle = Toggle(go, "m_pRaceLengthToggle");
                RaceButtons(go, Names.Game);
                break;
            case FriendsPanel p:
                p.m_pAddButton = Friend(go, FriendButton.FriendButtonOptions.AddFriend);
                p.m_pRemoveButton = Friend(go, FriendButton.FriendButtonOptions.RemoveFriend);
                p.m_pRefreshButton = Friend(go, FriendButton.FriendButtonOptions.Refresh);
                p.m_pAddInviteButton = Friend(go, FriendButton.FriendButtonOptions.AddInviteCode);
                p.m_pScollListItem = Placeholders.Template<FriendToggleItem>(p, "FriendToggleItem");
                // The template itself gets the UIToggleButton, so every row the panel copies from
                // it carries one.
                Placeholders.Add<UIToggleButton>(p.m_pScollListItem.gameObject);
                p.m_pRaceLengthToggle = Toggle(go, "m_pRaceLengthToggle");
                // RaceButtons returns the DialIn button. The image button goes on that same
                // object, so the Side click and m_pDialInTimeButton share one GameObject.
                p.m_pDialInTimeButton = Placeholders.Add<UIImageButton>(RaceButtons(go, Names.Game).gameObject);
                break;
            case LeaderboardPanel p:
                p.m_pLeaderboardItem = Placeholders.Template<LeaderboardButton>(p, "LeaderboardItem").gameObject;
                break;
            case LeaderboardNamePanel p:
                // The four arrays are parallel: index i holds the rank, name, time and flag of one
                // row.
                const int rows = 10;
                p.times = new UILabel[rows];
                p.names = new UILabel[rows];
                p.ranks = new UILabel[rows];
                p.flags = new UISprite[rows];
                for (int i = 0; i < rows; i++)
                {
                    // The "00" format names the rows Row01 to Row10. Because of i + 1, index 0
                    // becomes Row01.
                    GameObject row = Placeholders.Child(go, "Row" + (i + 1).ToString("00"));
                    p.ranks[i] = Placeholders.Child<UILabel>(row, "Rank");
                    p.names[i] = Placeholders.Child<UILabel>(row, "Name");
                    p.times[i] = Placeholders.Child<UILabel>(row, "Time");
                    p.flags[i] = Placeholders.Child<UISprite>(row, "Flag");
                }
                break;
        }
    }

    static UIRadioButton Radio(GameObject parent, string name, params string[] choices)
    {
        // Each choice becomes a child toggle named after it, so `tap` can find it by that name.
        UIRadioButton radio = Placeholders.Child<UIRadioButton>(parent, name);
        foreach (string choice in choices)
            Placeholders.Child<UIToggleButton>(radio.gameObject, choice).label.text = choice;
        return radio;
    }

    static UIToggleButton Toggle(GameObject parent, string name)
    {
        UIToggleButton toggle = Placeholders.Child<UIToggleButton>(parent, name);
        // Every caller uses this helper only for a race length toggle, and all of them need it
        // switched on at the start.
        toggle.ChangeState(true);
        return toggle;
    }

    /// <summary>
    /// Only the Race target differs between panels. DialIn always uses the Side action and targets
    /// Game. The DialIn button is returned so FriendsPanel can add to its object.
    /// </summary>
    static PanelButton RaceButtons(GameObject panel, Names raceTarget)
    {
        Placeholders.Child<PanelButton>(panel, "Race").PanelTarget = raceTarget;
        PanelButton dialIn = Placeholders.Child<PanelButton>(panel, "DialIn");
        dialIn.Action = PanelButton.ButtonActions.Side;
        dialIn.PanelTarget = Names.Game;
        return dialIn;
    }

    static WorldRecordsPanel.UserDisplay UserDisplay(GameObject panel, string name)
    {
        GameObject display = Placeholders.Child(panel, name);
        // The children must be named "sprite" and "timeLabel", the same as the fields they fill.
        return new WorldRecordsPanel.UserDisplay { sprite = Placeholders.Child<UISprite>(display, "sprite"), timeLabel = Placeholders.Child<UILabel>(display, "timeLabel") };
    }

    static FriendButton Friend(GameObject panel, FriendButton.FriendButtonOptions action)
    {
        // The button is named after its action, so a FriendsPanel field and the on-screen name
        // always match.
        FriendButton button = Placeholders.Child<FriendButton>(panel, action.ToString());
        button.Action = action;
        return button;
    }
}
