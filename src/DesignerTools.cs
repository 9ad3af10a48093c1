using UnityEngine;
using System;

/// <summary>
/// Designer-tuned values, a component beside the PanelManager (reached as
/// PanelManager.Instance.designerTools). The field initialisers are the shipped settings.
/// </summary>
public class DesignerTools : MonoBehaviour
{
    [Serializable]
    public class DesignerRaceVisuals
    {
        public float m_MetersOnScreen = 40f;                    // track length shown across the screen
        public float m_PreStageLineDistMeters = 10f;            // run-up before the pre-stage line
        public float m_StageLineDistFromPreStageMeters = 0.5f;
        public float m_StagingLightsDistMeters = 12f;
        public float m_CarLeadPositionScreenWidthPercent = 0.7f;
        public float m_CarPassPositionScreenWidthPercent = 0.5f;
        public float m_CarLosePositionScreenWidthPercent = 0.3f;
        public float m_IntroSequenceTimeLength = 2f;            // seconds of the drive-in
        public float m_IntroSequenceWheelRotations = 20f;
        public float m_WheelTransferWeightRotationScale = 10f;  // degrees of frame tilt per unit of load shift
    }

    [Serializable]
    public class DesignerRaceSetup
    {
        public int m_DebugWorldChampLevel = -1;                 // -1 keeps the saved championship level
        public float m_RaceLengthScaleOneMile = 0.25f;          // used with m_UseDesignValues
        public bool m_UseDesignValues = false;
        public bool useAIforPlayerCar = false;
    }

    /// <summary>
    /// One launch/shift grade; StatBonus runs from the loosest (good) to the tightest (perfect).
    /// </summary>
    [Serializable]
    public class RaceBonus
    {
        public float m_LaunchThreshold;     // reaction time in seconds
        public float m_ShiftThreshold;      // RPM below the shift point
        public int m_SoftReward;

        public RaceBonus(float launch, float shift, int reward)
        {
            m_LaunchThreshold = launch;
            m_ShiftThreshold = shift;
            m_SoftReward = reward;
        }
    }

    /// <summary>
    /// Elo K factor used above a rating; the table is sorted by ascending Rating.
    /// </summary>
    [Serializable]
    public class DesignerKFactor
    {
        public float Rating;
        public float K_Factor;

        public DesignerKFactor(float rating, float k)
        {
            Rating = rating;
            K_Factor = k;
        }
    }

    [Serializable]
    public class DesignerSpecialOffers
    {
        public int m_SpecialOfferAppearNumRaces = 3;
        public int m_CarOfferAppearAfter = 2;
        public float[] m_DiscountFactor = { 0.10f, 0.15f, 0.20f, 0.25f };   // share taken off the price
        public string[] m_DiscountFactorString = { "10%", "15%", "20%", "25%" };
    }

    /// <summary>
    /// Upgrade levels (0-5) given to the local opponent car.
    /// </summary>
    [Serializable]
    public class DesignerEnemyCarUpgrades
    {
        public int Engine = 0;
        public int Turbo = 0;
        public int Efficiency = 0;
        public int Nitro = 0;
        public int Intake = 0;
        public int Weight = 0;
        public int Tires = 0;
    }

    [Serializable]
    public class DesignerAudioTuning
    {
        public float m_AudioEngineBasePitch = 1f;
        public float m_AudioEngineMaxMultiplierRPM = 1f;
        public float m_AudioEngineMinMultiplierRPM = 0.5f;
    }

    public DesignerRaceVisuals RaceVisuals = new DesignerRaceVisuals();
    public DesignerRaceSetup RaceSetup = new DesignerRaceSetup();
    public RaceBonus[] StatBonus = { new RaceBonus(0.5f, 800f, 100), new RaceBonus(0.3f, 500f, 250), new RaceBonus(0.15f, 200f, 500) };
    public float RaceBonusScale = 100f;
    public DesignerKFactor[] K_FactorTable = { new DesignerKFactor(0f, 32f), new DesignerKFactor(2100f, 24f), new DesignerKFactor(2400f, 16f) };
    public DesignerSpecialOffers designerSpecialOffers = new DesignerSpecialOffers();
    public DesignerEnemyCarUpgrades EnemyCarUpgrades = new DesignerEnemyCarUpgrades();
    public DesignerAudioTuning AudioTuning = new DesignerAudioTuning();

    public float revAccelerationConstant = 8000f;       // RPM/s gained per second the pedal is held before the launch
    public float revAccelerationConstantDown = 6000f;
    public float maximumFrameRotation = 0.3f;

    // Full scale of the garage charts (power in bhp, weight in kg, traction).
    public float maxPowerChart = 2500f;
    public float maxWeightChart = 2000f;
    public float maxTractionChart = 0.6f;

    public int initialMoney = 15000;                    // enough for the cheapest car (the first thing to buy)
    public int initialStreetCred = 10;
    public int InviteFriendCodePayoutSoft = 2500;       // to the player who redeems a code
    public int InviteFriendReceiverPayoutSoft = 1000;   // to the code's owner, per redemption
    public int ChartBoostAdInResultAfter = 5;
    public int proRatingDeltaBelow = 200;
    public int proRatingDeltaAbove = 200;
}
