/*
 * Builds the post-race results screen from the shared LastRaceInformation record and applies the
 * race's money, rating and progression results. Initialize runs once per result: it sets up the
 * bars, the tip arrow, the special offer and an interstitial ad, fills the time and speed labels,
 * then takes one of three paths. A dial-in run returns after the stats, a red-lighted or
 * single-car run shows zero winnings and returns, and any other race computes bonuses and prize
 * money, adjusts currencies and win counters, and for ranked races recomputes the car's rating
 * from opponent ratings and times. That last path then updates best times, per-car statistics and
 * achievements and saves progression, stats, cars and achievements. Update polls the same record
 * every frame to sway the arrow and show or hide labels and the retry button, while HandleClick
 * and TurnOn handle the invite and retry buttons and the return from the currency shop.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResultsPanel : IBasePanel
{
    /// <summary>
    /// Tip arrow; Initialize records its placed position and either sways it from there or parks it
    /// off screen.
    /// </summary>
    public GameObject m_BouncingArrow;
    /// <summary>
    /// Root of the drag-race detail block, moved between basicInView and basicOutView depending on
    /// whether the race is ranked.
    /// </summary>
    public GameObject m_pBasicResults;
    /// <summary>
    /// Standings list shown instead of the basic results for ranked races; brought in and
    /// initialized by Initialize.
    /// </summary>
    public GameResultRankList m_pRankResults;
    public UILabel m_pEnemyDisqualifiedLabel;
	/// <summary>
	/// Hidden by Update for career races, for every race the player did not win, and for wagered
	/// unranked wins; left as authored otherwise.
	/// </summary>
	public UIImageButton m_pRetryButton;

    /// <summary>
    /// Its action and target are rewritten by ChangeNextToRetry when the player did not win.
    /// </summary>
    public PanelButton m_pNextButton;

    public UISprite m_NextButtonIcon;

    public UILabel m_NextButtonLabel;

    public UILabel m_pDetailsTitle;

    public UILabel m_pPlayerName;
    public UILabel m_pOpponentName;

    public UILabel m_pPlayerReaction;
    public UILabel m_pPlayerElapsed;
    public UILabel m_pPlayerTime;

    public UILabel m_pOpponentReaction;
    public UILabel m_pOpponentElapsed;
    public UILabel m_pOpponentTime;

    public UILabel m_pMaxSpeedTitle;
    public UILabel m_pZeroToSixtyTitle;
    public UILabel m_pZeroToHundredTitle;

    public UILabel m_pMaxSpeed;
    public UILabel m_pZeroToSixty;
    public UILabel m_pZeroToHundred;
    public UILabel m_pQuarterMile;
    public UILabel m_pHalfMile;
    public UILabel m_pPerfectShifts;

    

    /// <summary>
    /// The money labels below are all hidden by Update during a dial-in run, and Initialize returns
    /// before filling them in that case.
    /// </summary>
    public UILabel m_RaceBonusMoney;
    public UILabel m_pLaunchBonusMoney;
    public UILabel m_pPerfectShiftsMoney;
    public UILabel m_pGoodShiftsMoney;
    public UILabel m_pRacePrizeMoney;
    public UILabel m_pStreetCred;
    public UILabel m_pTotalMoney;

	public UILabel m_pDialInTitle;
	public UILabel m_pDialInTime;

	public UILabel m_pWinningsTitle;
    public UILabel m_pRaceBonusMoneyTitle;
    public UILabel m_pLaunchBonusMoneyTitle;
    public UILabel m_pPerfectShiftsMoneyTitle;
    public UILabel m_pGoodShiftsMoneyTitle;
    public UILabel m_pRacePrizeMoneyTitle;
    public UILabel m_pStreetCredTitle;
    public UILabel m_pTotalMoneyTitle;

    public UILabel m_pWinLossResult;

    /// <summary>
    /// Built once in Initialize with the not-enough-SC message; reused each time the retry check
    /// fails.
    /// </summary>
    NotificationDialogInfo m_NotificationDialogInfo;
    /// <summary>
    /// Non-null while the notification is open, which stops HandleClick opening a second copy;
    /// CloseNotification resets it.
    /// </summary>
    IDialog m_NotificationDialog;

    /// <summary>
    /// Captured from the scene position at Initialize; basicOutView is the same point pushed to y =
    /// 1000 so the block leaves view.
    /// </summary>
    private Vector3 basicInView;
    private Vector3 basicOutView;
    /// <summary>
    /// Count of result screens since the last interstitial, persisted through PlayerPrefs under
    /// PP_ShowChartBoostAd so it survives restarts.
    /// </summary>
    private int m_ShowChartBoostAdCounter;
    private int m_ShowChartBoostAdMax;
    /// <summary>
    /// PlayerPrefs key for the ad counter; changing it starts every player's count again from 0.
    /// </summary>
    private string PP_ShowChartBoostAd = "ShowChartBoostAd";

    /// <summary>
    /// Set when the money offer sends the player to the currency shop; TurnOn consumes it once to
    /// reopen the car offer and clears it.
    /// </summary>
    private bool m_bDidComebackFromIAPOffer;

    //Arrow
    private Vector3 m_vArrowInView;
    /// <summary>
    /// Same x and z as the in-view position but y = 10000, which puts the arrow far outside the
    /// panel.
    /// </summary>
    private Vector3 m_vArrowOutView;
    /// <summary>
    /// While true, Update moves the arrow each frame from m_vArrowPos; only the first-finish
    /// tutorial path turns it on.
    /// </summary>
    private bool m_bUpdateArrow;
    private Vector3 m_vArrowPos;

    //Ranked race update
    private int numCarsBeaten;

    /// <summary>
    /// Starts from the class's base bonus and adds up to plus or minus RaceBonusScale by comparing
    /// the quarter-mile time against three pace times, which are taken to be ordered paceTimes[0]
    /// &gt; paceTimes[1] &gt; paceTimes[2]. Example with pace {12, 11, 10}, scale 100 and base 500:
    /// 13.0 gives 400; 9.8 gives 600; 10.5 gives 500 + 100 × (1 − 0.5/1) = 550; 11.5 gives 500 −
    /// 100 × 0.5 = 450. At exactly 11.0 the else branch gives ratio 0, so the curve is continuous.
    /// </summary>
    private int CalculateRaceBonus(int classNum) {
        int basebonus = ProgressionManager.Instance.GetBaseRaceBonus(classNum);
        float[] paceTimes = ProgressionManager.Instance.GetPaceTime(classNum);
        float playerTime = LastRaceInformation.Instance.m_fQuarterMile;
        float scale = PanelManager.Instance.designerTools.RaceBonusScale;
        // Slower than the slowest pace time: full penalty.
        if (playerTime > paceTimes[0])
            basebonus += Mathf.RoundToInt(scale * -1.0f);
        else if(playerTime < paceTimes[2])
        {
            // Faster than the fastest pace time: full bonus.
            basebonus += Mathf.RoundToInt(scale);
        }
        else if(playerTime < paceTimes[1])
        {
            // Between the fast and middle pace times, ratio falls linearly from 1 at paceTimes[2]
            // to 0 at paceTimes[1].
            float diff = playerTime - paceTimes[2];
            float denom = paceTimes[1] - paceTimes[2];
            float ratio = 1 - diff/denom;
            basebonus += Mathf.RoundToInt(scale * ratio);
        }
        else
        {
            // Between the middle and slow pace times, ratio rises from 0 at paceTimes[1] to 1 at
            // paceTimes[0] and is applied as a penalty; equality with paceTimes[0] lands here and
            // gives the full −scale.
            float diff = playerTime - paceTimes[1];
            float denom = paceTimes[0] - paceTimes[1];
            float ratio = diff/denom;
            basebonus += Mathf.RoundToInt(scale *ratio *-1.0f);
        }

        // Rounded per step, so the result is always a whole number of dollars.
        return basebonus;
    }

    /// <summary>
    /// Perfect shifts from the last race times the class's per-shift bonus, e.g. 3 × 50 = 150; zero
    /// shifts give 0.
    /// </summary>
    private int CalculatePerfectShiftBonus(int classNum) {
        int baseBonus = ProgressionManager.Instance.GetPerfectBonus(classNum);
        int numPerfect = LastRaceInformation.Instance.m_iPerfectShifts;
        return numPerfect * baseBonus;
    }

    /// <summary>
    /// Same scheme for great shifts; the result is shown on the good-shifts money label.
    /// </summary>
    private int CalculateGreatShiftBonus(int classNum) {
        int baseBonus = ProgressionManager.Instance.GetGreatBonus(classNum);
        int numGreat = LastRaceInformation.Instance.m_iGreatShifts;
        return numGreat * baseBonus;
    }


    /// <summary>
    /// Switches the shared next button between returning (NEXT) and restarting the game panel
    /// (RETRY); the sprite names are case-sensitive asset names.
    /// </summary>
    private void ChangeNextToRetry(bool isNext)
    {
        
        // The true case does not touch PanelTarget, so a target set by the Retry branch stays on
        // the button.
        if (isNext)
        {
            m_pNextButton.Action = PanelButton.ButtonActions.GoBack;
            m_NextButtonIcon.spriteName = "icon_next";
            m_NextButtonLabel.text = "NEXT";
        }
        else
        {
            m_pNextButton.Action = PanelButton.ButtonActions.Retry;
            m_pNextButton.PanelTarget = PanelManager.PanelNames.Game;
            m_NextButtonIcon.spriteName = "Icon_retry";
            m_NextButtonLabel.text = "RETRY";
        }
    }

    /// <summary>
    /// Everything here reads LastRaceInformation, so it must run after the race has filled that
    /// record; the record's m_bReplaying flag is cleared only at the very end, and the early
    /// returns for dial-in and red-lighted runs skip that reset along with the saves.
    /// </summary>
    public override void Initialize(PanelManager pPanelManager)
    {
        // Accumulates every soft-currency amount earned in the normal path; it stays 0 on both
        // early-return paths.
        float playerMoney = 0;
        int amount = 0;
        base.Initialize(pPanelManager);
        // A loss swaps the next button into a retry button before anything else is drawn.
        if (!LastRaceInformation.Instance.m_bPlayerWon)
        {
            BringInTopBar(true, true);

            ChangeNextToRetry(false);
        }
        else
        {
            BringInTopBar(false, true);
        }
        // Bars are set before the possible early returns so they appear on every path.
        BringInBottomBar();

        // Setup arrow tip
        m_vArrowInView = m_BouncingArrow.transform.localPosition;

        // Off-screen position keeps x and z so the arrow can be restored to its tutorial spot by
        // position alone.
        m_vArrowOutView = m_vArrowInView;
        m_vArrowOutView.y = 10000;

        // The first finished race shows the tutorial and sways the arrow; afterwards the arrow is
        // parked and the regular tip is shown.
        if (!InfoGuideManager.Instance.IsFirstTimeEventDone(Constants.FirstTimeEvents.FinishRace))
        {
            InfoGuideManager.Instance.DisplayFirstTimeEvent(Constants.FirstTimeEvents.FinishRace, FirstTimeCallback);

            // m_vArrowPos is the base that Update keeps adding to, so it must be set before
            // m_bUpdateArrow turns on.
            m_vArrowPos = m_BouncingArrow.transform.localPosition;
            m_bUpdateArrow = true;

            RemoveTip();
        }
        else
        {
            m_BouncingArrow.transform.localPosition = m_vArrowOutView;

            m_bUpdateArrow = false;
            BringInTip();
        }
        // SpecialOfferClicked receives the button pressed on this offer; it may send the player to
        // other panels.
        PanelManager.Instance.OpenSpecialOffer(PlayerInfo.Car, SpecialOfferClicked, LastRaceInformation.Instance.m_bOverpowered);

        // Counted on every results screen, including dial-in and red-lighted ones, because this
        // runs before the early returns.
        ShowChartBoostAd();

        basicInView = m_pBasicResults.gameObject.transform.localPosition;
        basicOutView = basicInView;
        // y = 1000 moves the basic block out of view while a ranked list is shown.
        basicOutView.y = 1000;

        // Only shown from HandleClick, when a wager retry is not affordable.
        m_NotificationDialogInfo = new NotificationDialogInfo();
        m_NotificationDialogInfo.Initialize("You do not have enough SC to\nwager on the race!", CloseNotification);

        // Update player name
        m_pPlayerName.text = FuriousSoaring.Instance.UserName;
        // The player's name label itself is set on the line above; the details title repeats it
        // with a suffix.
        m_pDetailsTitle.text = FuriousSoaring.Instance.UserName + "'s Details:";
        m_pOpponentName.text = LastRaceInformation.Instance.m_sOpponentName;

        // Times
        m_pPlayerReaction.text = LastRaceInformation.Instance.m_fPlayerReaction.ToString("0.000") + "s";
        // Times are formatted to three decimals here; most later labels use two.
        m_pPlayerElapsed.text = LastRaceInformation.Instance.m_fPlayerElapsed.ToString("0.000") + "s";
        m_pPlayerTime.text = LastRaceInformation.Instance.m_fPlayerTime.ToString("0.000") + "s";

        m_pOpponentReaction.text = LastRaceInformation.Instance.m_fEnemyReaction.ToString("0.000") + "s";
        m_pOpponentElapsed.text = LastRaceInformation.Instance.m_fEnemyElapsed.ToString("0.000") + "s";
        m_pOpponentTime.text = LastRaceInformation.Instance.m_fOpponentTime.ToString("0.000") + "s";

        //Check if dial-in

        if(LastRaceInformation.Instance.m_bSettingDialInTime)
        {
            // A dial-in run has no opponent, so the opponent's times are replaced by dashes.
            m_pOpponentReaction.text = "---";
            m_pOpponentElapsed.text = "---";
            m_pOpponentTime.text = "---";

            // Max speed is stored in metres per second and converted to the selected unit; the
            // metric labels show 0–100 and 0–160 kph values in the slots named for 0–60 and 0–100.
            if(LastRaceInformation.Instance.isMetric)
            {
                m_pMaxSpeedTitle.text = "Max Speed kph";
                m_pMaxSpeed.text = UnitConversionExtensions.metersPerSecondToKilometersPerHour(LastRaceInformation.Instance.m_fMaxSpeed).ToString("f0");

                m_pZeroToSixtyTitle.text = "0-100 kph";
                m_pZeroToHundredTitle.text = "0-160 kph";

                m_pZeroToSixty.text = LastRaceInformation.Instance.m_fZeroToHundredKPH.ToString("0.000") + "s";
                m_pZeroToHundred.text = LastRaceInformation.Instance.m_fZeroToHundredSixtyKPH.ToString("0.000") + "s";
            }
            else
            {
                m_pMaxSpeedTitle.text = "Max Speed mph";
                m_pMaxSpeed.text = UnitConversionExtensions.metersPerSecondToMilesPerHour(LastRaceInformation.Instance.m_fMaxSpeed).ToString("f0");

                m_pZeroToSixtyTitle.text = "0-60 mph";
                m_pZeroToHundredTitle.text = "0-100 mph";

                m_pZeroToSixty.text = LastRaceInformation.Instance.m_fZeroToSixty.ToString("0.000") + "s";
                m_pZeroToHundred.text = LastRaceInformation.Instance.m_fZeroToHundred.ToString("0.000s");
            }
            

            m_pQuarterMile.text = LastRaceInformation.Instance.m_fQuarterMile.ToString("0.000") + "s";
            m_pHalfMile.text = LastRaceInformation.Instance.m_fHalfMile.ToString("0.000") + "s";
            // Perfect count over m_iShiftCounter − 1, e.g. 3 perfect with a counter of 5 reads
            // "3/4".
            m_pPerfectShifts.text = LastRaceInformation.Instance.m_iPerfectShifts.ToString() + "/" + (LastRaceInformation.Instance.m_iShiftCounter - 1).ToString();

			// The dial-in time is the player's total time shown with three decimals and a literal
			// " sec" suffix.
			m_pDialInTime.text = LastRaceInformation.Instance.m_fPlayerTime.ToString("0.000 sec");

            m_pWinLossResult.text = "NEW DIAL IN TIME";

            // Ends a dial-in run here: no money, rating, record-time, achievement or save step
            // runs, and Update hides the money labels.
            return;
        }

        // Marks the opponent's reaction in red; the opponent's disqualified label is toggled
        // separately in Update.
        if (LastRaceInformation.Instance.m_bEnemyRedLighted)
        {
            m_pOpponentReaction.color = Color.red;
        }

        // Check for red lights
        if (LastRaceInformation.Instance.m_bRedLighted || LastRaceInformation.Instance.m_bSingleCarRace)
        {
            // Dsplay Results
            m_pPlayerReaction.color = Color.red;

            // Red-lighted and single-car runs show the same stats as a normal race but pay
            // nothing.
            if (LastRaceInformation.Instance.isMetric)
            {
                m_pMaxSpeedTitle.text = "Max Speed kph";
                m_pMaxSpeed.text = UnitConversionExtensions.metersPerSecondToKilometersPerHour(LastRaceInformation.Instance.m_fMaxSpeed).ToString("f0");


                m_pZeroToSixtyTitle.text = "0-100 kph";
                m_pZeroToHundredTitle.text = "0-160 kph";

                m_pZeroToSixty.text = LastRaceInformation.Instance.m_fZeroToHundredKPH.ToString("0.00") + "s";
                m_pZeroToHundred.text = LastRaceInformation.Instance.m_fZeroToHundredSixtyKPH.ToString("0.00") + "s";
            }
            else
            {
                m_pMaxSpeedTitle.text = "Max Speed mph";
                m_pMaxSpeed.text = UnitConversionExtensions.metersPerSecondToMilesPerHour(LastRaceInformation.Instance.m_fMaxSpeed).ToString("f0");

                m_pZeroToSixtyTitle.text = "0-60 mph";
                m_pZeroToHundredTitle.text = "0-100 mph";

                m_pZeroToSixty.text = LastRaceInformation.Instance.m_fZeroToSixty.ToString("0.00") + "s";
                m_pZeroToHundred.text = LastRaceInformation.Instance.m_fZeroToHundred.ToString("0.00") + "s";
            }

            m_pQuarterMile.text = LastRaceInformation.Instance.m_fQuarterMile.ToString("0.00") + "s";
            m_pHalfMile.text = LastRaceInformation.Instance.m_fHalfMile.ToString("0.00") + "s";
            m_pPerfectShifts.text = LastRaceInformation.Instance.m_iPerfectShifts.ToString() + "/" + (LastRaceInformation.Instance.m_iShiftCounter - 1).ToString();

            // All bonus and prize labels read zero on this path because no money is computed
            // before the return.
            m_RaceBonusMoney.text = "$0";
            m_pLaunchBonusMoney.text = "$0";
            m_pPerfectShiftsMoney.text = "$0";
            m_pGoodShiftsMoney.text = "$0";

            // Later checks overwrite this title in order: single-car gives TUNING RACE, and a zero
            // elapsed time gives DISQUALIFIED over both.
            m_pWinLossResult.text = "REDLIGHTED";
            m_pRacePrizeMoney.text = "$0";
            m_pStreetCred.text = "0";
            m_pTotalMoney.text = "$0";

            // A single-car run shows zeros and N/A for the opponent side.
            if (LastRaceInformation.Instance.m_bSingleCarRace)
            {
                m_pWinLossResult.text = "TUNING RACE";
                m_pOpponentReaction.text = "0";
                m_pOpponentElapsed.text = "0";
                m_pOpponentTime.text = "0";
                m_pOpponentName.text = "N/A";
            }

            // An elapsed time of exactly 0 means the player produced no run, so the player's times
            // read 0 as well.
            if (LastRaceInformation.Instance.m_fPlayerElapsed == 0)
            {
                m_pPlayerReaction.text = "0";
                m_pPlayerElapsed.text = "0";
                m_pPlayerTime.text = "0";
                m_pWinLossResult.text = "DISQUALIFIED";
            }

            // wager race
            if (LastRaceInformation.Instance.m_bWagerRace)
            {
                // A lost wager is taken from hard currency here even though the run pays nothing
                // else, e.g. 20 wagered leaves the label reading "- 20".
                StatsManager.Instance.HardCurrency -= LastRaceInformation.Instance.m_iHardReward;
                m_pStreetCred.text = "- " + LastRaceInformation.Instance.m_iHardReward.ToString();
            }

            // Leaves before the rating, record-time, achievement and save steps below.
            return;
        }
        else
        {
            //Display metric speed
            if (LastRaceInformation.Instance.isMetric)
            {
                // Normal finished race; the stats block repeats the red-light layout with two
                // decimals.
                m_pMaxSpeedTitle.text = "Max Speed kph";
                m_pMaxSpeed.text = UnitConversionExtensions.metersPerSecondToKilometersPerHour(LastRaceInformation.Instance.m_fMaxSpeed).ToString("f0");

                m_pZeroToSixtyTitle.text = "0-100 kph";
                m_pZeroToHundredTitle.text = "0-160 kph";

                m_pZeroToSixty.text = LastRaceInformation.Instance.m_fZeroToHundredKPH.ToString("0.00") + "s";
                m_pZeroToHundred.text = LastRaceInformation.Instance.m_fZeroToHundredSixtyKPH.ToString("0.00") + "s";
            }
            else
            {
                m_pMaxSpeedTitle.text = "Max Speed mph";
                m_pMaxSpeed.text = UnitConversionExtensions.metersPerSecondToMilesPerHour(LastRaceInformation.Instance.m_fMaxSpeed).ToString("f0");

                m_pZeroToSixtyTitle.text = "0-60 mph";
                m_pZeroToHundredTitle.text = "0-100 mph";

                m_pZeroToSixty.text = LastRaceInformation.Instance.m_fZeroToSixty.ToString("0.00") + "s";
                m_pZeroToHundred.text = LastRaceInformation.Instance.m_fZeroToHundred.ToString("0.00") + "s";
            }

            m_pQuarterMile.text = LastRaceInformation.Instance.m_fQuarterMile.ToString("0.00") + "s";
            m_pHalfMile.text = LastRaceInformation.Instance.m_fHalfMile.ToString("0.00") + "s";
            m_pPerfectShifts.text = LastRaceInformation.Instance.m_iPerfectShifts.ToString() + "/" + (LastRaceInformation.Instance.m_iShiftCounter-1).ToString();

            // Money
            amount = CalculateRaceBonus(LastRaceInformation.Instance.m_iPlayerCarClass);
            // Race bonus can be negative, so playerMoney can drop below zero on a very slow run.
            playerMoney += amount;
            m_RaceBonusMoney.text = "$" + amount.ToString();

            m_pLaunchBonusMoney.text = "$0";

            // Launch bonus is picked from the designer table by reaction time.
            float reaction = LastRaceInformation.Instance.m_fPlayerReaction;

            // Every entry is checked and the last entry whose threshold is above the reaction
            // wins, so table order decides the payout. Example: thresholds {0.5, 0.2} paying {100,
            // 500} and a reaction of 0.15 both match and pay 500; reversed order would pay 100. No
            // match leaves $0.
            DesignerTools.RaceBonus[] statBonuses = PanelManager.Instance.designerTools.StatBonus;
            int lbAmount = 0;
            for(int i = 0; i < statBonuses.Length; ++i) {
                if (reaction < statBonuses[i].m_LaunchThreshold) {
                    lbAmount = statBonuses[i].m_SoftReward;
                    m_pLaunchBonusMoney.text = "$" + statBonuses[i].m_SoftReward.ToString();
                }
            }

            // Only the chosen reward is added; the label was already set inside the loop.
            playerMoney += lbAmount;

            // Perfect and great shift bonuses are added on top, both scaled by the player's car
            // class.
            amount = CalculatePerfectShiftBonus(LastRaceInformation.Instance.m_iPlayerCarClass);
            playerMoney += amount;
            m_pPerfectShiftsMoney.text = "$" + amount.ToString();
            amount = CalculateGreatShiftBonus(LastRaceInformation.Instance.m_iPlayerCarClass);
            playerMoney += amount;
            m_pGoodShiftsMoney.text = "$" + amount.ToString();

            if (LastRaceInformation.Instance.m_bRedLighted)
            {
                m_pWinLossResult.text = "REDLIGHTED";
                m_pRacePrizeMoney.text = "$0";
                m_pStreetCred.text = "0";
                m_pTotalMoney.text = playerMoney.ToString();

                if (LastRaceInformation.Instance.m_bWagerRace)
                {
                    StatsManager.Instance.HardCurrency -= LastRaceInformation.Instance.m_iHardReward;
                    m_pStreetCred.text = LastRaceInformation.Instance.m_iHardReward.ToString();
                }
            }
            else
            {
                // The prize money is added to playerMoney only on a win or a tie; a loss keeps
                // just the earned bonuses.
                if (LastRaceInformation.Instance.m_bPlayerWon)
                {

                    // Win: the displayed prize is m_iSoftReward while playerMoney takes
                    // GetRewardTotal, and the hard reward is paid out.
                    playerMoney += LastRaceInformation.Instance.GetRewardTotal();
                    m_pWinLossResult.text = "YOU WON!";
                    m_pRacePrizeMoney.text = "$" + LastRaceInformation.Instance.m_iSoftReward.ToString();
                    m_pStreetCred.text = LastRaceInformation.Instance.m_iHardReward.ToString();

                    m_pTotalMoney.text = "$" + playerMoney.ToString();
                    
                    // Hard currency is granted here; the wager adjustments further down touch
                    // WageredSC, not HardCurrency.
                    StatsManager.Instance.HardCurrency += LastRaceInformation.Instance.m_iHardReward;
                }
                else if(LastRaceInformation.Instance.m_bPlayerTied)
                {
                    // A tie adds GetRewardTotal and the hard reward but shows the prize and street
                    // cred as zero.
                    playerMoney += LastRaceInformation.Instance.GetRewardTotal();
                    m_pRacePrizeMoney.text = "$0";
                    m_pStreetCred.text = "0";
                    m_pTotalMoney.text = "$" + playerMoney.ToString();
                    m_pWinLossResult.text = "YOU TIED";
                    
                    StatsManager.Instance.HardCurrency += LastRaceInformation.Instance.m_iHardReward;
                }
                else
                {
                    // Loss: a wager race takes the stake back out of hard currency and shows the
                    // amount.
                    m_pStreetCred.text = "0";
                    if (LastRaceInformation.Instance.m_bWagerRace)
                    {
                        StatsManager.Instance.HardCurrency -= LastRaceInformation.Instance.m_iHardReward;
                        m_pStreetCred.text = LastRaceInformation.Instance.m_iHardReward.ToString();
                    }
                    m_pWinLossResult.text = "YOU LOST";
                    m_pRacePrizeMoney.text = "$0";
                    m_pTotalMoney.text = "$" + playerMoney.ToString();
                }
            }

            // Every outcome in this branch credits soft currency and lifetime cash by the rounded
            // total, e.g. 412.6 adds 413.
            StatsManager.Instance.SoftCurrency += Mathf.RoundToInt(playerMoney);
            StatsManager.Instance.TotalCashEarned += Mathf.RoundToInt(playerMoney);

            // Set wagered money
            // Do this here because we're in the block that decides if player won
            if(LastRaceInformation.Instance.m_bWagerRace)
            {
                // Only m_bPlayerWon counts as a win here, so a tied wager race lowers WageredSC.
                if (LastRaceInformation.Instance.m_bPlayerWon)
                {
                    StatsManager.Instance.WageredSC += LastRaceInformation.Instance.m_iHardReward;
                }
                else
                {
                    StatsManager.Instance.WageredSC -= LastRaceInformation.Instance.m_iHardReward;
                }
            }

            // Prefixes the street-cred text already set above with a sign, e.g. "20" becomes "+
            // 20" on a win or "- 20" otherwise.
            if (LastRaceInformation.Instance.m_bWagerRace)
            {
                m_pStreetCredTitle.text = "Wager Results";
                if (LastRaceInformation.Instance.m_bPlayerWon)
                {
                    m_pStreetCred.text = "+ " + m_pStreetCred.text;
                }
                else
                {
                    m_pStreetCred.text = "- " + m_pStreetCred.text;
                }

            }


            // Handle Achievements
            LastRaceInformation.RACE_TYPE raceType = LastRaceInformation.Instance.m_eRaceType;
            // Win counters and lifetime SC are bumped by race type; types other than the three
            // listed only add SC.
            if (LastRaceInformation.Instance.m_bPlayerWon)
            {
                StatsManager.Instance.TotalSCEarned += LastRaceInformation.Instance.m_iHardReward;
                if (raceType == LastRaceInformation.RACE_TYPE.CAREER)
                {
                    StatsManager.Instance.RacesWonChampion++;

                    // A replayed career race still counts as a win but must not move the world
                    // level forward.
                    if (!LastRaceInformation.Instance.m_bReplaying)// cannot advance progression when replaying race
                        ProgressionManager.Instance.CurWorldLevel++;
                }
                else if (raceType == LastRaceInformation.RACE_TYPE.RANKED)
                {
                    StatsManager.Instance.RacesWonRanked++;
                }
                else if (raceType == LastRaceInformation.RACE_TYPE.UNRANKED)
                {
                    StatsManager.Instance.RacesWonUnranked++;
                }
            }
        }

        // Show new Rating
        if( LastRaceInformation.Instance.m_eRaceType == LastRaceInformation.RACE_TYPE.RANKED) {
            // Ranked rating update; reached only by finished, non-red-lighted races because the
            // other paths returned.
            bool isQuarter = false;
            // Distance index 0 marks a quarter-mile ranked race. Any other value uses the
            // half-mile opponent times.
            if (LastRaceInformation.Instance.m_iRaceDistIndex == (int)Constants.RACE_DISTANCE.QUARTER)
                isQuarter = true;
            
            int rating;
            // CalculateNewRating also fills numCarsBeaten through CalculateActualScore, which the
            // prize lookup below depends on, so this call must stay before it.
            if (isQuarter)
                rating = Mathf.RoundToInt(CalculateNewRating(LastRaceInformation.Instance.m_fOpponentRatings, LastRaceInformation.Instance.m_fOpponentQuarterTimesRanked, LastRaceInformation.Instance.m_fPlayerTime, PlayerInfo.Car.iProRating));
            else
                rating = Mathf.RoundToInt(CalculateNewRating(LastRaceInformation.Instance.m_fOpponentRatings, LastRaceInformation.Instance.m_fOpponentHalfTimesRanked, LastRaceInformation.Instance.m_fPlayerTime, PlayerInfo.Car.iProRating));
            
            

            string id = PlayerInfo.SelectedCarID;
            // The rating is written to the selected car record and clamped to 0–5000, e.g. a
            // result of 5230 stores 5000 and −40 stores 0.
            PlayerCar pCar = DataManager.Instance.GetPlayerCars().GetCar(id);

            // Update rating
            if (rating <= 0)
                pCar.iProRating = 0;
            else if (rating >= 5000)
                pCar.iProRating = 5000;
            else
                pCar.iProRating = rating;

            // Saved right away; the car list is saved again at the end of Initialize.
            DataManager.Instance.SavePlayerCars();

            LastRaceInformation.Instance.SetPlayerRatingRanked(pCar.iProRating);

            //Update money

            RankedProgression newBonus = ProgressionManager.Instance.GetRankedStandingInfo(11-numCarsBeaten);

            // Standing index is 11 − numCarsBeaten, e.g. 3 beaten reads entry 8, and the currency
            // arrays are indexed by car class minus 1, so class 1 reads index 0. These labels
            // replace the ones set in the outcome block.
            StatsManager.Instance.HardCurrency += newBonus.iHardCurrency[pCar.classLvl-1];
            StatsManager.Instance.SoftCurrency += newBonus.iSoftCurrency[pCar.classLvl-1];
            m_pRacePrizeMoney.text = "$" + newBonus.iSoftCurrency[pCar.classLvl-1].ToString();
            m_pStreetCred.text = newBonus.iHardCurrency[pCar.classLvl-1].ToString();
            m_pTotalMoney.text = "$" + (playerMoney + newBonus.iSoftCurrency[pCar.classLvl-1]).ToString();
        }

        // check if we need to "trun off" the dragrace result information panel
        if (LastRaceInformation.Instance.m_eRaceType == LastRaceInformation.RACE_TYPE.RANKED)
        {
            // Ranked races hide the basic block and show the standings list instead; all other
            // races do the reverse.
            m_pBasicResults.gameObject.transform.localPosition = basicOutView;
            m_pRankResults.BringInThis();
            m_pRankResults.Initialize();
        }
        else
        {
            m_pBasicResults.gameObject.transform.localPosition = basicInView;
            m_pRankResults.RemoveThis();
        }

        // let's update the players's record time (for now only 1/4 and 1/2 mile) 
        float playerCarQuarterTime = LastRaceInformation.Instance.m_fQuarterMile;
        // Best times include the reaction time (the race's split times do already). A stored value
        // of 0 means there is no record yet; a race short of the half mile has no half time.
        if ((StatsManager.Instance.BestQuarterTime == 0.0f || playerCarQuarterTime < StatsManager.Instance.BestQuarterTime))
        {
            // A stored 0 counts as no record, so the first race always sets it.
            StatsManager.Instance.BestQuarterTime = playerCarQuarterTime;
        }

        // Half time must be above 0 to count, so a quarter-only race leaves the half record alone.
        float playerCarHalfTime = LastRaceInformation.Instance.m_fHalfMile;
        if (playerCarHalfTime > 0f && (StatsManager.Instance.BestHalfTime == 0.0f || playerCarHalfTime < StatsManager.Instance.BestHalfTime))
        {
            StatsManager.Instance.BestHalfTime = playerCarHalfTime;
        }
        // declare playerCar variable
        PlayerCar playerCar = PlayerInfo.Car;

        // check the race is a 1/4 or 1/2 mile race
        if (LastRaceInformation.Instance.m_iRaceDistIndex == (int)Constants.RACE_DISTANCE.HALF)
        {
            // update 1/2 race.
            UpdateHalfCar(playerCar);
        }
        else if (LastRaceInformation.Instance.m_iRaceDistIndex == (int)Constants.RACE_DISTANCE.QUARTER)
        {
            // update 1/4 race.
            UpdateQuarterCar(playerCar);
        }


        // update the player's max speed statistics and the player's max speed car record
        float playerCarMaxSpeed = UnitConversionExtensions.metersPerSecondToKilometersPerHour(LastRaceInformation.Instance.m_fMaxSpeed);
        // The car's max speed is always stored in kph regardless of the display unit, and 0 again
        // means no record.
        if (playerCar.fMaxSpeed == 0.0f || playerCarMaxSpeed > playerCar.fMaxSpeed)
        {
            playerCar.fMaxSpeed = playerCarMaxSpeed;
        }

        // Same shift count as the labels: counter minus 1.
        int perfectShifts = LastRaceInformation.Instance.m_iPerfectShifts;
        int numShifts = LastRaceInformation.Instance.m_iShiftCounter-1;
        // All-perfect needs at least four shifts, e.g. 4/4 qualifies and 3/3 does not.
        if (numShifts >= 4 && perfectShifts == numShifts)
            Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new Achievements.TriggerID[] { Achievements.TriggerID.eAllPerfectShifts }, 1.0f));
        // Sent every time, even with 0 perfect shifts.
        Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new Achievements.TriggerID[] { Achievements.TriggerID.ePerfectShifts }, perfectShifts));

        // Record championship wins
        if (LastRaceInformation.Instance.m_bPlayerWon && LastRaceInformation.Instance.m_eRaceType == LastRaceInformation.RACE_TYPE.CAREER)
        {
            // May be null for career races without world progression, in which case no
            // championship trigger fires.
            ChampProgression champProgObj = LastRaceInformation.Instance.m_worldChampProgression;
            if(champProgObj != null) // after N races we display a boss-battle at the end, so id number should be pre-boss race from the world
            {
                // Race number 5 triggers the class achievement; the trigger ID is the class minus
                // 1 cast to the enum, so class 1 maps to enum value 0.
                if (champProgObj.iRaceNumber == 5) 
                {
                    Achievements.TriggerID trigID = (Achievements.TriggerID)(champProgObj.iClass-1);
                    Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new Achievements.TriggerID[] { trigID}, 1.0f));
                }
            }
        }



        // Check player car times
        if (LastRaceInformation.Instance.m_fQuarterMile != 0) // don't update with a 0 time
        {
            // The three thresholds are checked independently, so one fast time can fire all three
            // achievements at once.
            float playerCarQuarter = LastRaceInformation.Instance.m_fQuarterMile;
            if (playerCarQuarter < Constants.ACHIEVEMENT_QUARTER_TIMES[0])
            {
                Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new Achievements.TriggerID[] { Achievements.TriggerID.eBeatQuarterMile1 }, 1.0f));
            }
            if (playerCarQuarter < Constants.ACHIEVEMENT_QUARTER_TIMES[1])
            {
                Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new Achievements.TriggerID[] { Achievements.TriggerID.eBeatQuarterMile2 }, 1.0f));
            }
            if (playerCarQuarter < Constants.ACHIEVEMENT_QUARTER_TIMES[2])
            {
                Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new Achievements.TriggerID[] { Achievements.TriggerID.eBeatQuarterMile3 }, 1.0f));
            }
        }

        //Handle achievements for half time
        if (LastRaceInformation.Instance.m_fHalfMile != 0) // don't update with a 0 time
        {
            // Same pattern for the half mile, skipped when the race had no half time.
            float playerCarHalf = LastRaceInformation.Instance.m_fHalfMile;
            if (playerCarHalf < Constants.ACHIEVEMENT_HALF_TIMES[0])
            {
                Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new Achievements.TriggerID[] { Achievements.TriggerID.eBeatHalfMile1 }, 1.0f));
            }
            if (playerCarHalf < Constants.ACHIEVEMENT_HALF_TIMES[1])
            {
                Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new Achievements.TriggerID[] { Achievements.TriggerID.eBeatHalfMile2 }, 1.0f));
            }
            if (playerCarHalf < Constants.ACHIEVEMENT_HALF_TIMES[2])
            {
                Achievements.Instance.TriggerEvent(new Achievements.AchievementTriggerEventData(new Achievements.TriggerID[] { Achievements.TriggerID.eBeatHalfMile3 }, 1.0f));
            }
        }


        // Save Stats and achievements
        ProgressionManager.Instance.Save();
        // Everything changed above is written out in this order: progression, stats, cars,
        // achievements.
        StatsManager.Instance.Save();

        DataManager.Instance.SavePlayerCars();
        DataManager.Instance.SaveAchievements();

        // Refreshes the on-screen balance after all currency changes.
        UpdateMoneyReadout(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);

        // Cleared here so a later race is not treated as a replay unless HandleClick sets the flag
        // again.
        LastRaceInformation.Instance.m_bReplaying = false;
    }

    /// <summary>
    /// Increments the persisted counter on each results screen and shows the interstitial only when
    /// Chartboost has one loaded and the counter has reached ChartBoostAdInResultAfter. Example
    /// with a limit of 3: screens 1 and 2 store 1 and 2, screen 3 shows the ad and stores 0. If
    /// nothing is loaded the counter keeps growing, so the next loaded screen shows it at once.
    /// </summary>
    void ShowChartBoostAd()
    {
        // PlayerPrefs.GetInt returns 0 when the key has never been written, so the first screen
        // counts as 1.
        m_ShowChartBoostAdCounter = PlayerPrefs.GetInt(PP_ShowChartBoostAd);
        m_ShowChartBoostAdCounter++;

        // A limit of 0 or 1 means every screen with a loaded ad shows it.
        m_ShowChartBoostAdMax = PanelManager.Instance.designerTools.ChartBoostAdInResultAfter;

        if (Chartboost.HasLoaded())
        {
            if(m_ShowChartBoostAdCounter >= m_ShowChartBoostAdMax)
            {
                Chartboost.ShowInterstitial("BootToMenu");
                m_ShowChartBoostAdCounter = 0;
            }
        }

        // Saved on every call so the count survives a quit between screens.
        PlayerPrefs.SetInt(PP_ShowChartBoostAd, m_ShowChartBoostAdCounter);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only the first offer button does anything; other buttons and offer types are ignored here.
    /// </summary>
    void SpecialOfferClicked(int nButton, Constants.SpecialOfferTypes type)
    {
        // Upgrade offer: passes the offered upgrade to the upgrade panel before opening it.
        if ( (type == Constants.SpecialOfferTypes.OFFER_UPGRADE) && ( nButton == (int)SpecialOfferManager.SpecialOfferButton.SO_BUTTON1) )
        {
            GarageUpgradePanel.SetSelectedUpgrade(PanelManager.Instance.GetOfferUpgrade());
            Open(PanelManager.PanelNames.GarageUpgrade);
        }
        else if ((type == Constants.SpecialOfferTypes.OFFER_MONEY) && (nButton == (int)SpecialOfferManager.SpecialOfferButton.SO_BUTTON1))
        {
            // Open Currency IAP  currencey IAP
            Open(PanelManager.PanelNames.CurrencyShop);
            // Flagged so TurnOn reopens the car offer when the player returns from the shop.
            m_bDidComebackFromIAPOffer = true;
        }
    }

    /// <summary>
    /// Marks the finish-race tutorial done once the player dismisses it, so the next Initialize
    /// takes the parked-arrow path.
    /// </summary>
    void FirstTimeCallback()
    {
        InfoGuideManager.Instance.SetFirstTimeEventDone(Constants.FirstTimeEvents.FinishRace);
    }

    /// <summary>
    /// Closes the stored not-enough-SC dialog and clears the reference so another retry can open it
    /// again.
    /// </summary>
    void CloseNotification(int nValue)
    {
        m_pPanelManager.CloseDialog(m_NotificationDialog);
        m_NotificationDialog = null;
    }

    /// <summary>
    /// Adds one half-mile race to the car, keeps the best time (0 meaning none yet), and adds the
    /// time to fAverageHalfMile, which therefore holds a running sum rather than a mean. Example:
    /// times 20.1 and 19.8 leave best 19.8, count 2 and sum 39.9.
    /// </summary>
    private void UpdateHalfCar(PlayerCar pCar)
    {
        // update number of races
        pCar.iNumberOfRacesHalf++;

        // Uses the race's half time as is; Initialize calls this only when the race distance is
        // HALF.
        float pCarHalfTime = LastRaceInformation.Instance.m_fHalfMile;

        // update best half mile time
        if (pCar.fBestHalfMile == 0.0f || pCarHalfTime < pCar.fBestHalfMile)
        {
            pCar.fBestHalfMile = pCarHalfTime;
        }

        // update average half mile time
        pCar.fAverageHalfMile += pCarHalfTime;
    }

    /// <summary>
    /// Quarter-mile twin of UpdateHalfCar: count, best time, and a running sum in
    /// fAverageQuarterMile.
    /// </summary>
    private void UpdateQuarterCar(PlayerCar pCar)
    {
        // update number of races
        pCar.iNumberOfRacesQuarter++;

        // Called only for QUARTER races, so a half race does not count toward the quarter totals.
        float pCarQuarterTime = LastRaceInformation.Instance.m_fQuarterMile;

        // update best quarter mile time
        if (pCar.fBestQuarterMile == 0.0f || pCarQuarterTime < pCar.fBestQuarterMile)
        {
            pCar.fBestQuarterMile = pCarQuarterTime;
        }

        // update average quarter mile time
        pCar.fAverageQuarterMile += pCarQuarterTime;
    }


    #region FB_MESSAGING

    /// <summary>
    /// Opens the Facebook app-request dialog with a fixed invitation message; it assumes a valid
    /// session.
    /// </summary>
    void FBSendFriendAppRequests()
    {

        Debug.Log("======================= FBSendFriendAppRequests");

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("message", "Come check out Furious Racing.");
        SocialNetworkFacebook.Instance.ShowDialog("apprequests", data);
    }

    /// <summary>
    /// One-shot login handler: it removes both handlers before sending, so a later login elsewhere
    /// does not reopen the invite.
    /// </summary>
    void FBLoginOnInviteFriendsSuccess()
    {
        Debug.Log("======================= FBLoginOnInviteFriendsSuccess");
        FacebookManager.loginSucceededEvent -= FBLoginOnInviteFriendsSuccess;
        FacebookManager.loginFailedEvent -= FBLoginOnInviteFriendsFail;
        FBSendFriendAppRequests();
    }

    /// <summary>
    /// Drops both handlers on failure as well, so the next invite attempt subscribes them afresh.
    /// </summary>
    void FBLoginOnInviteFriendsFail(string error)
    {
        Debug.Log("======================= FBLoginOnInviteFriendsFail: " + error);
        FacebookManager.loginSucceededEvent -= FBLoginOnInviteFriendsSuccess;
        FacebookManager.loginFailedEvent -= FBLoginOnInviteFriendsFail;
    }
    #endregion FB_MESSAGING




    /// <summary>
    /// The base class sees every click first; this override then handles the invite and try-again
    /// actions.
    /// </summary>
    public override void HandleClick(int nClick, int nValue)
    {
        base.HandleClick(nClick, nValue);

        if (nClick == (int)PanelButton.ButtonActions.DisplayResultsKeep) {
            AudioManager.Play("button_tap");

            // Without a session the invite waits for login; the two event handlers continue the
            // flow and unsubscribe themselves.
            if (!SocialNetworkFacebook.Instance.IsSessionValid())
            {
                SocialNetworkFacebook.Instance.LoginWithRequestedPermissions(new string[] { "publish_stream" });
                FacebookManager.loginSucceededEvent += FBLoginOnInviteFriendsSuccess;
                FacebookManager.loginFailedEvent += FBLoginOnInviteFriendsFail;
            }
            else
            {
                FBSendFriendAppRequests();
            }

        }
        else if (nClick == (int)PanelButton.ButtonActions.DisplayResultsTryAgain) {
            AudioManager.Play("button_tap");

            // A wager race needs at least the stake in hard currency to retry, e.g. 15 SC against
            // a 20 SC stake opens the notification instead.
            if (LastRaceInformation.Instance.m_bWagerRace && StatsManager.Instance.HardCurrency < LastRaceInformation.Instance.m_iHardReward)
            {
                // Only one notification at a time.
                if (m_NotificationDialog == null)
                {
                    m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
                }
            }
            else
            {
                // Restarts the game panel; the replay flag set next tells the race whether it is a
                // replay.
                ReplacePanel(PanelManager.PanelNames.Game);
                // A lost career race is not a replay, so a win there can still advance the world
                // level; any other retry is a replay.
                if ( (LastRaceInformation.Instance.m_bPlayerWon == false) && (LastRaceInformation.Instance.m_eRaceType == LastRaceInformation.RACE_TYPE.CAREER) )
                {
                    LastRaceInformation.Instance.m_bReplaying = false;
                }
                else
                {
                    LastRaceInformation.Instance.m_bReplaying = true;
                }
            }

        }

    }

    /// <summary>
    /// Runs every frame: fade, arrow sway, and visibility of the retry button and the dial-in and
    /// disqualified labels, all read from the current LastRaceInformation.
    /// </summary>
    public override void Update()
    {
        FadeUpdate();

        if(m_bUpdateArrow) {
            // Adds cos(2t) each frame, so the arrow swings left and right around its start; with a
            // fixed step per frame the swing width depends on frame rate.
            m_vArrowPos.x += Mathf.Cos(Time.realtimeSinceStartup * 2);
            m_BouncingArrow.transform.localPosition = m_vArrowPos;
        }

        // The three checks only ever hide the retry button; no case here shows it again.
        if (LastRaceInformation.Instance.m_eRaceType == LastRaceInformation.RACE_TYPE.CAREER) // we can't retry Career race whether win or lose
        {
			NGUITools.SetActive(this.m_pRetryButton.gameObject, false);
        }
        else if ( (LastRaceInformation.Instance.m_eRaceType != LastRaceInformation.RACE_TYPE.CAREER) && (LastRaceInformation.Instance.m_bPlayerWon == false) )
        {
			NGUITools.SetActive(this.m_pRetryButton.gameObject, false);
        }
        else if ( (LastRaceInformation.Instance.m_eRaceType == LastRaceInformation.RACE_TYPE.UNRANKED) && (LastRaceInformation.Instance.m_bPlayerWon == true) && (LastRaceInformation.Instance.m_bWagerRace == true))
        {
			NGUITools.SetActive(this.m_pRetryButton.gameObject, false);
        }

		// Dial-in runs hide every money label and title and show the dial-in pair; other runs hide
		// the dial-in pair only.
		if ( LastRaceInformation.Instance.m_bSettingDialInTime )
		{
			NGUITools.SetActive(m_RaceBonusMoney.gameObject, false);
			NGUITools.SetActive(m_pLaunchBonusMoney.gameObject, false);
			NGUITools.SetActive(m_pPerfectShiftsMoney.gameObject, false);
			NGUITools.SetActive(m_pGoodShiftsMoney.gameObject, false);
			NGUITools.SetActive(m_pRacePrizeMoney.gameObject, false);
            NGUITools.SetActive(m_pStreetCred.gameObject, false);
			NGUITools.SetActive(m_pTotalMoney.gameObject, false);
			NGUITools.SetActive(m_pWinningsTitle.gameObject, false);
            NGUITools.SetActive(m_pRaceBonusMoneyTitle.gameObject, false);
            NGUITools.SetActive(m_pLaunchBonusMoneyTitle.gameObject, false);
            NGUITools.SetActive(m_pPerfectShiftsMoneyTitle.gameObject, false);
            NGUITools.SetActive(m_pGoodShiftsMoneyTitle.gameObject, false);
            NGUITools.SetActive(m_pRacePrizeMoneyTitle.gameObject, false);
            NGUITools.SetActive(m_pStreetCredTitle.gameObject, false);
            NGUITools.SetActive(m_pTotalMoneyTitle.gameObject, false);

			NGUITools.SetActive(m_pDialInTime.gameObject, true);
			NGUITools.SetActive(m_pDialInTitle.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(m_pDialInTime.gameObject, false);
			NGUITools.SetActive(m_pDialInTitle.gameObject, false);
		}

		// Shows the opponent-disqualified label only when the opponent red-lighted.
		if ( LastRaceInformation.Instance.m_bEnemyRedLighted ) {
            
            NGUITools.SetActive(m_pEnemyDisqualifiedLabel.gameObject, true);
        }
        else {
            NGUITools.SetActive(m_pEnemyDisqualifiedLabel.gameObject, false);
        }
    }


    public override void TurnOff()
    {
        base.TurnOff();
    }

    /// <summary>
    /// Re-entry path, e.g. returning from the currency shop: reopens the offer once if flagged,
    /// then repeats Initialize's bar and tip setup without re-reading results.
    /// </summary>
    public override void TurnOn()
    {
        base.TurnOn();

        if( m_bDidComebackFromIAPOffer ) {
            PanelManager.Instance.OpenUpCarOfferAgain(SpecialOfferClicked);

            m_bDidComebackFromIAPOffer = false;
        }

        // A loss turns the next button back into a retry button.
        if (!LastRaceInformation.Instance.m_bPlayerWon)
        {
            BringInTopBar(true, true);
            ChangeNextToRetry(false);
        }
        else
        {
            BringInTopBar(false, true);
        }
        BringInBottomBar();

        // Unlike Initialize, this does not restart the arrow during the tutorial; it only removes
        // the tip.
        if (!InfoGuideManager.Instance.IsFirstTimeEventDone(Constants.FirstTimeEvents.FinishRace))
        {
            RemoveTip();
        }
        else
        {
            m_BouncingArrow.transform.localPosition = m_vArrowOutView;

            m_bUpdateArrow = false;
            BringInTip();
        }

       
    }

    /// <summary>
    /// Clears the shared race record before leaving, so a later panel does not read this race's
    /// results.
    /// </summary>
    public override void GoBack() {
        LastRaceInformation.Instance.Clear();
        base.GoBack();
    }

    /// <summary>
    /// Sums, over all opponents, 1 / (1 + 10^((opponent − player) / 500)), a logistic score in the
    /// Elo style. An equal rating adds 0.5, an opponent 500 points higher adds 1/11 ≈ 0.091; with
    /// no opponents the result is 0.
    /// </summary>
    private float CalculateExpectedScore(float[] opponentRatings, float playerRating)
    {
        Debug.Log("CalculateExpectedScore called");
        float expectedScore = 0;
        float divisor = 0;
        for(int i = 0; i < opponentRatings.Length; ++i)
        {
            // Larger scale of 500 flattens the curve, so rating gaps matter less than with a
            // smaller divisor.
            divisor = 1 + Mathf.Pow(10,(opponentRatings[i] - playerRating)/500.0f);
            expectedScore += 1.0f/divisor;
        }
        return expectedScore;
    }

    /// <summary>
    /// Counts opponents the player beat by at least 0.001 s, e.g. player 10.500 against 10.501
    /// counts and against 10.5005 does not. Each count also increments the numCarsBeaten field used
    /// for the ranked prize lookup.
    /// </summary>
    private float CalculateActualScore(float[] opponentTime, float playerTime)
    {
        Debug.Log("CalculatActualScore called");
        float actualScore = 0;
        for (int i = 0; i < opponentTime.Length; ++i)
        {
            // Ties and near-ties within a millisecond count as not beaten.
            if (opponentTime[i] >= playerTime + 0.001f)
            {
                actualScore++;

                //Track amount of cars beaten for money calculation
                numCarsBeaten++;
            }
        }
        return actualScore;
    }

    /// <summary>
    /// New rating = old + K × (actual − expected). Example: K = 32, ten opponents of equal rating
    /// (expected 5.0) and seven beaten gives +64. Calling this also updates numCarsBeaten.
    /// </summary>
    private float CalculateNewRating(float[] opponentRatings, float[] opponentTime, float playerTime, float playerRating)
    {
        Debug.Log("CalculateNewRating called");
        DesignerTools.DesignerKFactor[] K_FACTORS = PanelManager.Instance.designerTools.K_FactorTable;
        float k = 0;
        // Uses the last table entry whose Rating is below the player's; if none is, K stays 0 and
        // the rating does not change.
        for(int i = 0; i < K_FACTORS.Length; ++i)
        {
            if(playerRating > K_FACTORS[i].Rating)
            {
                k = K_FACTORS[i].K_Factor;
            }
        }

        float expected = CalculateExpectedScore(opponentRatings, playerRating);
        // Opponent times and ratings are matched by position only through their counts; the two
        // sums are independent.
        float actual = CalculateActualScore(opponentTime, playerTime);

        float newRating = playerRating + k * (actual - expected);
        return newRating;
    }


}
