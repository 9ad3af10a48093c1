/*
 * Runs the garage upgrade screen for the selected car: it shows class progress, power, weight and
 * traction charts, and lets the player buy, remove or tune upgrades. Initialize loads the player
 * and data cars and wires each UpgradeListItem and GarageUpgradeButton back to this panel. It then
 * builds four reusable dialogs and calls UpgradeSelected with the static selection.
 * UpgradeSelected works out current and next-level values through the base and future stat
 * helpers, which share the weight fields, and UpdateDisplay fills in the cost and impact text. The
 * dialog callbacks change the upgrade level, spend currency, recompute the class and save the
 * player cars.
 */
using UnityEngine;

public class GarageUpgradePanel : IBasePanel
{
	/// <summary>
	/// Shows the car class as "Class N"; SetCarData writes it after every purchase or sale.
	/// </summary>
	public UILabel m_pCarClassLabel;
	/// <summary>
	/// Shows "$total/threshold", where the threshold belongs to the next class; see SetCarData.
	/// </summary>
	public UILabel m_pCarInfoLabel;
	
	public UISlider m_pSlider;
	
	/// <summary>
	/// Tinted grey by UpgradeSelected and PurchaseDialogButtonClicked when the selected upgrade is
	/// at level 5, and white otherwise.
	/// </summary>
	public UISprite m_pUpgradeSprite;
	/// <summary>
	/// Tinted grey when the selected upgrade is at level 0, so the sell path shows as unusable.
	/// </summary>
	public UISprite m_pDowngradeSprite;
	
	/// <summary>
	/// Each chart gets layer 0 and layer 1 set to a value divided by the designer maximum for that
	/// chart; layer 2 is always zeroed.
	/// </summary>
	public PieChart m_PowerChart;
	public PieChart m_WeightChart;
	public PieChart m_TractionChart;
	
	/// <summary>
	/// At most one of these seven icons is shown at a time; UpdateDisplay hides all of them and
	/// then turns on the one for the selected upgrade.
	/// </summary>
	public UISprite m_EngineIcon;
	public UISprite m_NitroIcon;
	public UISprite m_TurboIcon;
	public UISprite m_EfficiencyIcon;
	public UISprite m_IntakeIcon;
	public UISprite m_WeightIcon;
	public UISprite m_TiresIcon;
	
	/// <summary>
	/// Holds the "Increase ... by" text with the cost; it is hidden once the selected upgrade
	/// reaches level 5.
	/// </summary>
	public UILabel m_ImpactLabel;
	
	/// <summary>
	/// Benefit labels are hidden when the difference is exactly zero and shown with the signed
	/// difference otherwise.
	/// </summary>
	public UILabel m_PowerStatBenefitLabel;
	public UILabel m_WeightStatBenefitLabel;
	public UILabel m_TractionStatBenefitLabel;
	
	public UILabel m_PowerInfoLabel;
	public UILabel m_WeightInfoLabel;
	public UILabel m_TractionInfoLabel;
	
	/// <summary>
	/// Shown only while Nitro is selected, in place of the power benefit label.
	/// </summary>
	public UILabel m_NitroLabel;
	
	public UpgradeDisplay m_UpgradeDisplay;
	
	/// <summary>
	/// Weight differences always use the negative color. Traction uses the positive color only when
	/// the difference is above zero.
	/// </summary>
	public Color m_NegativeStatColor;
	public Color m_PositiveStatColor;
	/// <summary>
	/// Static, so the selection outlives this panel instance; SetSelectedUpgrade can preset it
	/// before Initialize, which then selects and scrolls to it.
	/// </summary>
	private static PlayerCar.eUpgrades m_eUpgradeSelected = PlayerCar.eUpgrades.Engine;
	
	/// <summary>
	/// Serializable so Unity can show and assign the three labels as one group in the inspector.
	/// </summary>
	[System.Serializable]
	public class UpgradeDisplay
	{
		public UILabel Title;
		public UILabel Description;
		public UILabel StatBoost;
	}
	
	/// <summary>
	/// Class comes from the player car when there is one, else from the data car's base class.
	/// Progress is total XP over the threshold of class+1. Example: 3000 XP against a threshold of
	/// 12000 gives a slider value of 0.25 and the text "$3000/12000".
	/// </summary>
	public void SetCarData(PlayerCar pCar, DataCar dCar)
	{
		int iClass = (pCar != null) ? pCar.classLvl : dCar.iBaseClassNumber;
		
		int iXP = GeneralCarFunctions.GetCarTotalExp(pCar, dCar);		
		// GetUnrankedClassInfo is called twice with the same class; both calls read iXpThreshold
		// of the next class.
		m_pSlider.sliderValue = (float)iXP / (float)ProgressionManager.Instance.GetUnrankedClassInfo(iClass+1).iXpThreshold;
		
		int max = ProgressionManager.Instance.GetUnrankedClassInfo(iClass+1).iXpThreshold;
		
		// A next class with a zero threshold makes the label show 9999999 instead of 0.
		if (max == 0)
			max = 9999999;
		
		m_pCarInfoLabel.text = "$" + iXP.ToString() + "/" + max.ToString();
		m_pCarClassLabel.text = "Class " + iClass.ToString();
	}
	
	/// <summary>
	/// Only stores the choice; nothing redraws until Initialize, TurnOn or UpgradeSelected reads
	/// it.
	/// </summary>
	public static void SetSelectedUpgrade(PlayerCar.eUpgrades upgrade)
	{
		m_eUpgradeSelected = upgrade;
	}
	

	/// <summary>
	/// Returns the power multiplier sum as if the selected part were one level higher. Each power
	/// part adds its stat at the current level, except the selected part, which adds its stat at
	/// level+1. Example: with Engine at 2 selected, fEngineStat[3] replaces fEngineStat[2]. At
	/// level 5 or above it falls back to GetBaseUpgradeSum, so indexing never goes past level 5's
	/// entry.
	/// </summary>
	private float GetFutureUpgradeSum(PlayerCar.eUpgrades selectedUpgrade, PlayerCar pCar)
	{		
		// The level cap is read from m_pPlayerCar while the sums below use pCar; callers in this
		// class pass m_pPlayerCar for both.
		int iLevel = m_pPlayerCar.Upgrades[(int)selectedUpgrade];
		
		if(iLevel >= 5)
		{
			return GetBaseUpgradeSum(pCar);
		}
		
		float sum = 0;
		
		if(pCar != null)
		{
			if(selectedUpgrade == PlayerCar.eUpgrades.Engine)
				sum+= m_pDataCar.fEngineStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Engine]+1];
			else
				sum+= m_pDataCar.fEngineStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Engine]];
			
			if(selectedUpgrade == PlayerCar.eUpgrades.Turbo)
				sum+= m_pDataCar.fTurbochargerStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Turbo]+1];
			else
				sum+= m_pDataCar.fTurbochargerStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Turbo]];
		
			if(selectedUpgrade == PlayerCar.eUpgrades.Efficiency)
				sum+= m_pDataCar.fEfficiencyStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Efficiency]+1];
			else
				sum+= m_pDataCar.fEfficiencyStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Efficiency]];
		
			// The nitro stat is added only when Nitro is selected, and GetBaseUpgradeSum has no
			// nitro term. So for Nitro the future minus base difference is fNOStat at the next
			// level, once multiplied by stock power.
			if(selectedUpgrade == PlayerCar.eUpgrades.Nitro)
				sum+= m_pDataCar.fNOStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Nitro]+1];
			// Intake uses the next level only when it is selected; every other selection, Nitro
			// included, adds the current intake stat.
			if(selectedUpgrade == PlayerCar.eUpgrades.Intake)
				sum+= m_pDataCar.fIntakeExhaustStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Intake]+1];
			else
				sum+= m_pDataCar.fIntakeExhaustStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Intake]];
		}
		
		return sum;
	}
	
	/// <summary>
	/// Current power multiplier: the engine, turbo, efficiency and intake stats at their present
	/// levels, added together. Callers multiply by m_PowerStock to get bhp. A null car gives 0.
	/// </summary>
	private float GetBaseUpgradeSum(PlayerCar pCar)
	{
		float sum = 0;
		
		if(pCar != null)
		{
			sum += m_pDataCar.fEngineStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Engine]];
		
			sum += m_pDataCar.fTurbochargerStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Turbo]];
		
			sum += m_pDataCar.fEfficiencyStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Efficiency]];
			
			sum += m_pDataCar.fIntakeExhaustStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Intake]];
		}
		
		return sum;
		
	}
	
	/// <summary>
	/// Mass after the next weight upgrade: fMassStat at level+1 times the base mass fMass. Example:
	/// fMass 1200 and a next-level stat of 0.9 give 1080. Any selection other than Weight, or a
	/// weight level of 5, returns the current mass.
	/// </summary>
	private float GetFutureWeightValue(PlayerCar.eUpgrades selectedUpgrade, PlayerCar pCar)
	{
		int iLevel = pCar.Upgrades[(int)PlayerCar.eUpgrades.Weight];

		if(iLevel >= 5 || selectedUpgrade != PlayerCar.eUpgrades.Weight)
			return GetBaseWeightValue(pCar);
		
		float weightValue = 0;
		
		if(pCar != null)
		{
			weightValue = m_pDataCar.fMassStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Weight]+1] * m_pDataCar.fMass;
		}
		
		return weightValue;
	}
	
	/// <summary>
	/// Current mass, found as the weight stat multiplier at the present level times fMass; 0 for a
	/// null car.
	/// </summary>
	private float GetBaseWeightValue(PlayerCar pCar)
	{
		float weightValue = 0;
		
		if(pCar != null)
		{
			weightValue = m_pDataCar.fMassStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Weight]] * m_pDataCar.fMass;
		}
		
		return weightValue;
	}
	
	/// <summary>
	/// Traction is friction times drag times the current mass divided by the car's base mass. Tires
	/// raise friction one level and keep the current mass. Weight keeps friction and uses the new
	/// mass. Any other selection, or the selected part at level 5, returns the current value. This
	/// must run after m_WeightUpgradesOld and m_WeightUpgradesNew are set in UpgradeSelected,
	/// because the formula reads them.
	/// </summary>
	private float GetFutureTractiontValue(PlayerCar.eUpgrades selectedUpgrade, PlayerCar pCar)
	{
		// Reads the selected part's level, not the tire level, for the cap test.
		int iLevel = pCar.Upgrades[(int)selectedUpgrade];
		
		if(iLevel >= 5 || (selectedUpgrade != PlayerCar.eUpgrades.Tires && selectedUpgrade != PlayerCar.eUpgrades.Weight))
		{
			return GetBaseTractiontValue(pCar);
		}
		
		float tractionValue = 0;
		
		if(pCar != null)
		{
			if(selectedUpgrade == PlayerCar.eUpgrades.Tires)
			{
				//Drag is always the same.  Friction goes up
				tractionValue = m_pDataCar.fBaseFriction * m_pDataCar.fFrictionStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Tires]+1] * m_pDataCar.fBaseDrag * m_WeightUpgradesOld / m_pDataCar.fMass;
			}
			else
			{
				//Friction always stays the same, weight goes down
				if(pCar.Upgrades[(int)PlayerCar.eUpgrades.Tires] == 0)
					tractionValue = m_pDataCar.fFrictionStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Tires]] * m_pDataCar.fBaseDrag * m_WeightUpgradesNew / m_pDataCar.fMass;
				else
					tractionValue = m_pDataCar.fBaseFriction * m_pDataCar.fFrictionStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Tires]] * m_pDataCar.fBaseDrag * m_WeightUpgradesNew / m_pDataCar.fMass;
			}
		}
		
		return tractionValue;
	}
	
	/// <summary>
	/// Current traction: friction stat times drag times m_WeightUpgradesOld over fMass.
	/// fBaseFriction is left out of the product at tire level 0 and included from level 1 on.
	/// Example: at level 0 with stat 1.0, drag 0.5 and an old mass of 1140 against fMass 1200, the
	/// result is 0.475. The caller must set m_WeightUpgradesOld first.
	/// </summary>
	private float GetBaseTractiontValue(PlayerCar pCar)
	{
		float tractionValue = 0;
		
		if(pCar != null)
		{
			if(pCar.Upgrades[(int)PlayerCar.eUpgrades.Tires] == 0)
				tractionValue = m_pDataCar.fFrictionStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Tires]] * m_pDataCar.fBaseDrag * m_WeightUpgradesOld / m_pDataCar.fMass;
			else
				tractionValue = m_pDataCar.fBaseFriction * m_pDataCar.fFrictionStat[pCar.Upgrades[(int)PlayerCar.eUpgrades.Tires]] * m_pDataCar.fBaseDrag * m_WeightUpgradesOld / m_pDataCar.fMass;
		}
		
		return tractionValue;
	}
		
	
	/// <summary>
	/// Hides or shows the title, description, stat-boost and nitro labels together. Initialize
	/// hides them until the first selection, and UpgradeSelected shows them again.
	/// </summary>
	private void ActiveDisplay(bool isActive)
	{
		NGUITools.SetActive(m_UpgradeDisplay.Title.gameObject, isActive);
		NGUITools.SetActive(m_UpgradeDisplay.Description.gameObject, isActive);
		NGUITools.SetActive(m_UpgradeDisplay.StatBoost.gameObject, isActive);
		NGUITools.SetActive(m_NitroLabel.gameObject, isActive);
	}
	
	public UIGrid m_TickMarkGrid;
	/// <summary>
	/// Filled in Initialize from the grid's children; sprite i is lit while the selected upgrade's
	/// level is above i.
	/// </summary>
	UISprite[] m_tickMarkSprites;
	
	/// <summary>
	/// Scroll y offsets for the upgrade list, indexed by the eUpgrades value. Initialize uses them
	/// to bring the selected entry into view. Intake, weight and tires share the last offset.
	/// </summary>
	private float[] m_eScrollListPositions = new float[]
	{
		157.0685f,
		285.5174f,
		421.5222f,
		561.3049f, //nitro
		670.8643f, //intake
		670.8643f, //weight
		670.8643f  //tires
	};
	
	private PlayerCar m_pPlayerCar;
	private BetterList<UpgradeListItem> m_pUpgradeList;
	private UIDraggablePanel m_pDragPanel;
	private DataCar m_pDataCar;
	
	/// <summary>
	/// Supplies stock power; Initialize divides it by the car's torque multiplier to get
	/// m_PowerStock.
	/// </summary>
	private TorqueCurve m_SelectedCarTorqueCurve;
	/// <summary>
	/// Power in bhp units that the upgrade sums multiply. It must be set before the first
	/// UpgradeSelected call or every power value reads 0.
	/// </summary>
	private float m_PowerStock;
	
	/// <summary>
	/// Values from the last UpgradeSelected call. The traction helpers read the weight pair, so the
	/// weight pair must be filled before traction is computed.
	/// </summary>
	float m_PowerUpgradesOld, m_PowerUpgradesNew;
	float m_WeightUpgradesOld, m_WeightUpgradesNew;
	float m_TractionUpgradesOld, m_TractionUpgradesNew;
	
	/// <summary>
	/// Each dialog handle is null while its dialog is closed. ButtonClicked opens a dialog only
	/// when its handle is null, and the matching callback clears it. This keeps one copy of each
	/// dialog on screen.
	/// </summary>
	PurchaseDialogInfo m_PurchaseTuningDialogInfo;
	IDialog m_PurchaseTuningDialog;
	
	PurchaseDialogInfo m_PurchaseDialogInfo;
	IDialog m_PurchaseDialog;
	
	SellDialogInfo m_SellDialogInfo;
	IDialog m_SellDialog;
	
	NotificationDialogInfo m_NotificationDialogInfo;
	IDialog m_NotificationDialog;
	/// <summary>
	/// Metric setting read once in Initialize; UpgradeSelected picks kg or lbs from it.
	/// </summary>
	bool isMetric;
	
	public override void Initialize(PanelManager pPanelManager)
	{
		base.Initialize(pPanelManager);
				
		// The order below matters: the cars and torque curve must be loaded before SetCarData,
		// m_PowerStock and the dialog costs use them.
		BringInTopBar(true, true);
		BringInBottomBar ();
		BringInTip();
		
		m_pPlayerCar = DataManager.Instance.GetPlayerCars().GetCar(PlayerInfo.SelectedCarID);
		m_pDataCar = DataManager.Instance.GetCars().GetCar(PlayerInfo.SelectedCarID);
		
		m_SelectedCarTorqueCurve = TorqueManager.Instance.GetTorqueCurve(m_pDataCar.iTorqueID);
		
		m_pDragPanel = GetComponentInChildren<UIDraggablePanel>();
		
		SetCarData(m_pPlayerCar, m_pDataCar);
		
		//deactivate all tick marks at first
		m_tickMarkSprites = m_TickMarkGrid.GetComponentsInChildren<UISprite>();
		// All level tick marks start hidden; UpgradeSelected lights the correct number of them
		// later.
		foreach(UISprite upgradeLevelIndicator in m_tickMarkSprites)
			NGUITools.SetActive(upgradeLevelIndicator.gameObject, false);
		
		m_pUpgradeList = new BetterList<UpgradeListItem>();
		
		// Only active list items are found, and each is handed UpgradeSelected as its click
		// callback.
		UpgradeListItem[] upgList = GetComponentsInChildren<UpgradeListItem>(false);
		foreach(UpgradeListItem pItem in upgList)
		{
			pItem.Initialize(new UpgradeListItem.UpgradeSelected(UpgradeSelected));
			m_pUpgradeList.Add(pItem);
		}
		
		// Stock power is divided by the car's torque multiplier. The power charts then show this
		// figure scaled by the upgrade sums.
		m_PowerStock = m_SelectedCarTorqueCurve.GetStockPower()/m_pDataCar.fTorqueMultiplier;
		
		// Marks the remembered selection and pushes each item's current level into the list.
		UpdateIcons();
		
		GarageUpgradeButton[] options = gameObject.GetComponentsInChildren<GarageUpgradeButton>();
		
		
		foreach(GarageUpgradeButton garageBtn in options)
		{
			// Each garage button is given this panel so its clicks reach ButtonClicked.
			if(garageBtn == null)
				continue;
			
			garageBtn.Initialize(this);
		}
		
		ActiveDisplay(false);
		
		//Initialize a single instance dialog for tuning
		m_PurchaseTuningDialogInfo = new PurchaseDialogInfo();
		// The tuning dialog has a fixed soft cost, the car's iTuningCost, and a hard cost of "0".
		// PurchaseTuningDialogButtonClicked checks only soft currency.
		m_PurchaseTuningDialogInfo.Initialize("BUY", "Are you sure you want to buy ", "YES", "NO", new IDialogInfo.DialogButtonClicked(PurchaseTuningDialogButtonClicked));
		
		m_PurchaseTuningDialogInfo.m_sItemName = "Tuning?";
		m_PurchaseTuningDialogInfo.m_sSoftAmount = m_pDataCar.iTuningCost.ToString();
		m_PurchaseTuningDialogInfo.m_sHardAmount = "0";
		
		//Initialize a single instance dialog
		m_PurchaseDialogInfo = new PurchaseDialogInfo();
		// The base body text here is restored by PurchaseDialogButtonClicked, because
		// ButtonClicked may prepend a class warning to it.
		m_PurchaseDialogInfo.Initialize("BUY", "Are you sure you want to buy", "YES", "NO", new IDialogInfo.DialogButtonClicked(PurchaseDialogButtonClicked));
		
		//Initialize a single instance dialog
		m_SellDialogInfo = new SellDialogInfo();
		m_SellDialogInfo.Initialize("SELL", "Would you like to remove this upgrade?\n You won't get your money back!", "YES", "NO", new IDialogInfo.DialogButtonClicked(SellDialogButtonClicked));
		
		//Initialize a single instance dialog
		m_NotificationDialogInfo = new NotificationDialogInfo();
		m_NotificationDialogInfo.Initialize("Not enough money.", new IDialogInfo.DialogButtonClicked(NotificationDialogButtonClicked));
		
		// Must be read before UpgradeSelected, which chooses the weight unit from it.
		isMetric = checkMetric();
		
		
		UpdateCurrencyLabel(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);
		
		// Draws the charts and text for the remembered selection.
		UpgradeSelected(m_eUpgradeSelected);
		
		UIGrid grid = m_pDragPanel.GetComponentInChildren<UIGrid>();
		
		
		
		Vector3 newPos = grid.transform.localPosition;
		// Scrolls the list so the remembered upgrade is in view; the offset table is indexed by
		// the enum value.
		newPos.y = m_eScrollListPositions[(int)m_eUpgradeSelected];
		
		grid.transform.localPosition = newPos;
		
		// The first-time guide is shown only once; FirstTimeCallback marks it done when the guide
		// finishes.
		if(!InfoGuideManager.Instance.IsFirstTimeEventDone(Constants.FirstTimeEvents.Upgrade))
			InfoGuideManager.Instance.DisplayFirstTimeEvent(Constants.FirstTimeEvents.Upgrade, FirstTimeCallback, true);
	}
	
	private void FirstTimeCallback ()
	{
		InfoGuideManager.Instance.SetFirstTimeEventDone(Constants.FirstTimeEvents.Upgrade);
	}
	
	public override void TurnOff ()
	{
		base.TurnOff ();
	}
		
	/// <summary>
	/// When the panel comes back into view, the bars are brought back and the icons and charts
	/// redrawn, since levels may have changed while it was hidden.
	/// </summary>
	public override void TurnOn ()
	{
		base.TurnOn ();
		
		BringInTopBar(true, true);
		BringInBottomBar ();
		BringInTip();
		
		UpdateIcons();
		
		UpgradeSelected(m_eUpgradeSelected);
	}
	
	/// <summary>
	/// Redraws everything for the chosen upgrade: button tints, the three charts with benefit
	/// labels, the description block and the level ticks. It also stores the choice in the static
	/// selection. Weight must be computed before traction, because the traction helpers read
	/// m_WeightUpgradesOld and m_WeightUpgradesNew.
	/// </summary>
	public void UpgradeSelected(PlayerCar.eUpgrades selectedUpgrade)
	{
		m_eUpgradeSelected = selectedUpgrade;
		
		m_pUpgradeSprite.color = Color.white;
		m_pDowngradeSprite.color = Color.white;

		
		int iLevel = m_pPlayerCar.Upgrades[(int)selectedUpgrade];
		
		// Level 5 greys the upgrade button and level 0 greys the downgrade button; both start
		// white so a previous tint is cleared.
		if(iLevel == 5)
		{
			m_pUpgradeSprite.color = Color.grey;
		}
		else if(iLevel == 0)
		{
			m_pDowngradeSprite.color = Color.grey;
		}
		
		ActiveDisplay(true);
		
		float maxPowerChart = PanelManager.Instance.designerTools.maxPowerChart;
		float maxWeightChart = PanelManager.Instance.designerTools.maxWeightChart;
		float maxTractionChart = PanelManager.Instance.designerTools.maxTractionChart;
		
		// Chart Information //
		m_PowerUpgradesOld = GetBaseUpgradeSum(m_pPlayerCar);
		m_PowerUpgradesNew = GetFutureUpgradeSum(selectedUpgrade, m_pPlayerCar);
		
		// Layer 0 is current power and layer 1 is next-level power, each over the designer
		// maximum. Example: a sum of 1.1, stock 200 and a maximum of 440 give 0.5.
		m_PowerChart.SetLayer(0, (m_PowerUpgradesOld * m_PowerStock) / maxPowerChart);
		m_PowerChart.SetLayer(1, (m_PowerUpgradesNew * m_PowerStock) / maxPowerChart);
		m_PowerChart.SetLayer(2, 0.0f);
		
		float oldPower = m_PowerUpgradesOld * m_PowerStock;
		
		float powerDif = (m_PowerUpgradesNew * m_PowerStock) - oldPower;
		
		m_PowerChart.SetValueText(Mathf.RoundToInt(oldPower).ToString());
		
		// An unchanged value hides the label. This covers the level-5 case, where the future sum
		// equals the base sum.
		if(powerDif == 0)
		{
			NGUITools.SetActive(m_PowerStatBenefitLabel.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(m_PowerStatBenefitLabel.gameObject, true);
			m_PowerStatBenefitLabel.text = "+" + powerDif.ToString("f1");
			m_PowerStatBenefitLabel.color = m_PositiveStatColor;
		}
		
		// Nitro shows its gain on its own label as a boost instead of the power benefit label.
		if(selectedUpgrade == PlayerCar.eUpgrades.Nitro)
		{
			m_NitroLabel.text = "+" + (powerDif).ToString("f1") + " bhp NO2";
			NGUITools.SetActive(m_NitroLabel.gameObject, true);
			NGUITools.SetActive(m_PowerStatBenefitLabel.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(m_NitroLabel.gameObject, false);
		}
		
		m_WeightUpgradesOld = GetBaseWeightValue(m_pPlayerCar);
		m_WeightUpgradesNew = GetFutureWeightValue(selectedUpgrade, m_pPlayerCar);
		
		// The weight chart puts the new value in layer 0 and the old value in layer 1, the reverse
		// of the power and traction charts.
		m_WeightChart.SetLayer(0, m_WeightUpgradesNew / maxWeightChart); //new
		m_WeightChart.SetLayer(1, m_WeightUpgradesOld / maxWeightChart); //old
		m_WeightChart.SetLayer(2, 0.0f);
		
		if(!isMetric)
		{
			m_WeightInfoLabel.text = "Weight\n(lbs)";
			
			// Converts kilograms to pounds. Example: 1080 kg becomes about 2381 lbs.
			float oldLbs = m_WeightUpgradesOld * 2.20462f;
			float newLbs = m_WeightUpgradesNew * 2.20462f;
			
			float lbsDif = newLbs - oldLbs;
			
			m_WeightChart.SetValueText(Mathf.RoundToInt(oldLbs).ToString());
			
			if (lbsDif == 0)
			{
				NGUITools.SetActive(m_WeightStatBenefitLabel.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(m_WeightStatBenefitLabel.gameObject, true);
				m_WeightStatBenefitLabel.text = lbsDif.ToString("f1");
			}
		}
		else
		{
			m_WeightInfoLabel.text = "Weight\n(kg)";
			
			m_WeightChart.SetValueText(Mathf.RoundToInt(m_WeightUpgradesOld).ToString());
			
			float KgDif = m_WeightUpgradesNew - m_WeightUpgradesOld;
			
			if(KgDif == 0)
			{
				NGUITools.SetActive(m_WeightStatBenefitLabel.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(m_WeightStatBenefitLabel.gameObject, true);
				m_WeightStatBenefitLabel.text = KgDif.ToString("f1");
			}
		}
		
		// Set for both unit branches, so weight differences always show in the negative color.
		m_WeightStatBenefitLabel.color = m_NegativeStatColor;
		
		m_TractionUpgradesOld = GetBaseTractiontValue(m_pPlayerCar);
		m_TractionUpgradesNew = GetFutureTractiontValue(selectedUpgrade, m_pPlayerCar);
		
		m_TractionChart.SetLayer(0, m_TractionUpgradesOld / maxTractionChart);
		m_TractionChart.SetLayer(1, m_TractionUpgradesNew / maxTractionChart);
		m_TractionChart.SetLayer(2, 0.0f);
		
		// Traction is printed with three decimals, because its values are small fractions of the
		// mass ratio.
		m_TractionChart.SetValueText(m_TractionUpgradesOld.ToString("f3"));
		
		float tractionDif = m_TractionUpgradesNew - m_TractionUpgradesOld;
		
		if(tractionDif == 0)
		{
			NGUITools.SetActive(m_TractionStatBenefitLabel.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(m_TractionStatBenefitLabel.gameObject, true);
			m_TractionStatBenefitLabel.text = tractionDif.ToString("f3");
		}
		
		// A zero difference also takes the negative color, but its label is already hidden.
		if(tractionDif > 0)
		{
			//positive numbers
			m_TractionStatBenefitLabel.color = m_PositiveStatColor;
		}
		else
		{
			//negative numbers
			m_TractionStatBenefitLabel.color = m_NegativeStatColor;
		}
		
		// Every list item other than the selected one is deselected. UpdateDisplay runs once for
		// each non-null item.
		foreach(UpgradeListItem pItem in m_pUpgradeList)
		{
			if(pItem == null)
				continue;
			
			if(pItem.m_pUpgradeType != selectedUpgrade)
			{
				pItem.Deselect();
			}
			
			UpdateDisplay(selectedUpgrade);
		}
		
		int currentLevel = m_pPlayerCar.Upgrades[(int)m_eUpgradeSelected];
		// Lights the first currentLevel tick sprites. Example: level 3 lights sprites 0, 1 and 2
		// and hides the rest.
		for(int i=0; i<m_tickMarkSprites.Length; i++)
		{
			if(i < currentLevel) {
				NGUITools.SetActive(m_tickMarkSprites[i].gameObject, true);
			}
			else {
				NGUITools.SetActive(m_tickMarkSprites[i].gameObject, false);
			}
		}
	}
	
	/// <summary>
	/// Reads the metric flag from the saved settings array, indexed by the MetricUnits setting.
	/// </summary>
	bool checkMetric()
	{
		bool[] settings = DataManager.Instance.LoadSettings().settings;
		return settings[(int)Constants.eSettings.MetricUnits];
	}
	
	/// <summary>
	/// Fills the title, description and impact text for one upgrade. Costs are read at the current
	/// level, which is the price of the next level. The cost and description arrays need an entry
	/// at index 5, because they are read before the fully-upgraded check below. The method also
	/// writes a fresh class level back onto the player car.
	/// </summary>
	private void UpdateDisplay(PlayerCar.eUpgrades selectedUpgrade)
	{
		string title = Constants.UPGRADE_NAMES[(int)selectedUpgrade];
		string hardCost = string.Empty;
		string softCost = string.Empty;
		string description = string.Empty;
		string info = string.Empty;
		
		NGUITools.SetActive(m_EngineIcon.gameObject, false);
		NGUITools.SetActive(m_EfficiencyIcon.gameObject, false);
		NGUITools.SetActive(m_IntakeIcon.gameObject, false);
		NGUITools.SetActive(m_TurboIcon.gameObject, false);
		NGUITools.SetActive(m_NitroIcon.gameObject, false);
		NGUITools.SetActive(m_WeightIcon.gameObject, false);
		NGUITools.SetActive(m_TiresIcon.gameObject, false);
		NGUITools.SetActive(m_ImpactLabel.gameObject, true);
		
		int iCurrentLevel = m_pPlayerCar.Upgrades[(int)selectedUpgrade];
		int iMaxLevel = 5;
		
		// The baselines are computed once. Each branch below subtracts them from the matching
		// future value.
		float powerSum = GetBaseUpgradeSum(m_pPlayerCar) * m_PowerStock;
		float weightVal = GetBaseWeightValue(m_pPlayerCar);
		float tractionVal = GetBaseTractiontValue(m_pPlayerCar);
		
		if(selectedUpgrade == PlayerCar.eUpgrades.Engine)
		{
			softCost = m_pDataCar.iEngineSoftCost[iCurrentLevel].ToString();
			hardCost = m_pDataCar.iEngineHardCost[iCurrentLevel].ToString();
			float diff;
			
			// At level 5 the difference is forced to 0 rather than computed.
			if(iCurrentLevel != iMaxLevel)
			{
				float futurePowerSum = GetFutureUpgradeSum(selectedUpgrade, m_pPlayerCar) * m_PowerStock;
				
				diff = futurePowerSum - powerSum;
			}
			else
			{
				diff = 0;
			}
			
			description = Constants.UPGRADE_ENGINE_DESC[iCurrentLevel];
			NGUITools.SetActive(m_EngineIcon.gameObject, true);
			// The [00FF00] and [-] markers are NGUI color tags that color the numbers green. "SC"
			// follows the hard cost.
			m_ImpactLabel.text = "Increase Power by [00FF00]" + diff.ToString("f2") + "[-] bhp\n$[00FF00]" + softCost + "[-] + [00FF00]" + hardCost + "[-] SC";
		}
		else if(selectedUpgrade == PlayerCar.eUpgrades.Turbo)
		{
			softCost = m_pDataCar.iTurboSoftCost[iCurrentLevel].ToString();
			hardCost = m_pDataCar.iTurboHardCost[iCurrentLevel].ToString();
			
			float diff;
			
			if(iCurrentLevel != iMaxLevel)
			{
				float futurePowerSum = GetFutureUpgradeSum(selectedUpgrade, m_pPlayerCar) * m_PowerStock;
				
				diff = futurePowerSum - powerSum;
			}
			else
			{
				diff = 0;
			}
						
			description = Constants.UPGRADE_TURBO_DESC[iCurrentLevel];
			NGUITools.SetActive(m_TurboIcon.gameObject, true);
			m_ImpactLabel.text = "Increase Power by [00FF00]" + diff.ToString("f2") + "[-] bhp\n$[00FF00]" + softCost + "[-] + [00FF00]" + hardCost + "[-] SC";
		}
		else if(selectedUpgrade == PlayerCar.eUpgrades.Efficiency)
		{
			softCost = m_pDataCar.iEfficiencySoftCost[iCurrentLevel].ToString();
			hardCost = m_pDataCar.iEfficiencyHardCost[iCurrentLevel].ToString();
			
			float diff;
			
			if(iCurrentLevel != iMaxLevel)
			{
				float futurePowerSum = GetFutureUpgradeSum(selectedUpgrade, m_pPlayerCar) * m_PowerStock;
				
				diff = futurePowerSum - powerSum;
			}
			else
			{
				diff = 0;
			}
			
			description = Constants.UPGRADE_EFFICIENCY_DESC[iCurrentLevel];
			NGUITools.SetActive(m_EfficiencyIcon.gameObject, true);
			m_ImpactLabel.text = "Increase Power by [00FF00]" + diff.ToString("f2") + "[-] bhp\n$[00FF00]" + softCost + "[-] + [00FF00]" + hardCost + "[-] SC";
		}
		else if(selectedUpgrade == PlayerCar.eUpgrades.Nitro)
		{
			softCost = m_pDataCar.iNitrousSoftCost[iCurrentLevel].ToString();
			hardCost = m_pDataCar.iNitrousHardCost[iCurrentLevel].ToString();
			
			float diff;
			
			if(iCurrentLevel != iMaxLevel)
			{
				float futurePowerSum = GetFutureUpgradeSum(selectedUpgrade, m_pPlayerCar) * m_PowerStock;
				
				diff = futurePowerSum - powerSum;
			}
			else
			{
				diff = 0;
			}
			
			description = Constants.UPGRADE_NITRO_DESC[iCurrentLevel];
			NGUITools.SetActive(m_NitroIcon.gameObject, true);
			m_ImpactLabel.text = "Nitro Power boost of [00FF00]" + diff.ToString("f2") + "[-] bhp\n$[00FF00]" + softCost + "[-] + [00FF00]" + hardCost + "[-] SC";
		}
		else if(selectedUpgrade == PlayerCar.eUpgrades.Intake)
		{
			softCost = m_pDataCar.iIntakeSoftCost[iCurrentLevel].ToString();
			hardCost = m_pDataCar.iIntakeHardCost[iCurrentLevel].ToString();
			
			float diff;
			
			if(iCurrentLevel != iMaxLevel)
			{
				float futurePowerSum = GetFutureUpgradeSum(selectedUpgrade, m_pPlayerCar) * m_PowerStock;
				
				diff = futurePowerSum - powerSum;
			}
			else
			{
				diff = 0;
			}
			
			description = Constants.UPGRADE_INTAKE_DESC[iCurrentLevel];
			NGUITools.SetActive(m_IntakeIcon.gameObject, true);
			m_ImpactLabel.text = "Increase Power by [00FF00]" + diff.ToString("f2") + "[-] bhp\n$[00FF00]" + softCost + "[-] + [00FF00]" + hardCost + "[-] SC";
		}
		else if(selectedUpgrade == PlayerCar.eUpgrades.Weight)
		{
			softCost = m_pDataCar.iMassSoftCost[iCurrentLevel].ToString();
			hardCost = m_pDataCar.iMassHardCost[iCurrentLevel].ToString();
			
			float weightDiff;
			float tractionDiff;
			
			if(iCurrentLevel != iMaxLevel)
			{
				float futureWeightVal = GetFutureWeightValue(selectedUpgrade, m_pPlayerCar);
				
				weightDiff = futureWeightVal - weightVal;
				
				float futureTractionVal = GetFutureTractiontValue(selectedUpgrade, m_pPlayerCar);
				
				tractionDiff = futureTractionVal - tractionVal;
			}
			else
			{
				weightDiff = 0;
				tractionDiff = 0;
			}
			
			description = Constants.UPGRADE_WEIGHT_DESC[iCurrentLevel];
			NGUITools.SetActive(m_WeightIcon.gameObject, true);
			// Both differences are shown as absolute values, so the text always reads "decrease"
			// whatever the sign.
			m_ImpactLabel.text = "Decrease Weight by [00FF00]" + Mathf.Abs(weightDiff).ToString("f2") + "[-] and decrease Traction by [00FF00]" + Mathf.Abs(tractionDiff).ToString("f3") + "[-] \n$[00FF00]" + softCost + "[-] + [00FF00]" + hardCost + "[-] SC";
		}
		else if(selectedUpgrade == PlayerCar.eUpgrades.Tires)
		{
			softCost = m_pDataCar.iWheelSoftCost[iCurrentLevel].ToString();
			hardCost = m_pDataCar.iWheelHardCost[iCurrentLevel].ToString();

			float diff;
			
			if(iCurrentLevel != iMaxLevel)
			{
				float futureTractionVal = GetFutureTractiontValue(selectedUpgrade, m_pPlayerCar);
				
				diff = futureTractionVal - tractionVal;
			}
			else
			{
				diff = 0;
			}
			
			description = Constants.UPGRADE_TIRES_DESC[iCurrentLevel];
			NGUITools.SetActive(m_TiresIcon.gameObject, true);
			m_ImpactLabel.text = "Increase Traction by [00FF00]" + diff.ToString("f3") + "[-]\n$[00FF00]" + softCost + "[-] + [00FF00]" + hardCost + "[-] SC";
		}
		
		// Past level 4 the description is replaced and the impact text hidden, so no next-level
		// cost is shown.
		if(iCurrentLevel >= 5)
		{
			description = "FULLY UPGRADED";
			NGUITools.SetActive(m_ImpactLabel.gameObject, false);
		}
		
		// The class is recomputed here as well as after purchases and sales, so merely viewing an
		// upgrade keeps classLvl in step with total XP.
		m_pPlayerCar.classLvl = DetermineNewClassLevel();
		
		m_UpgradeDisplay.Title.text = title;
		// info is empty in every branch, so the stat-boost label is always cleared.
		m_UpgradeDisplay.StatBoost.text = info;
		m_UpgradeDisplay.Description.text = description;
	}
	
	/// <summary>
	/// Selects the list item matching the stored selection and pushes every item's level. This is
	/// needed after a purchase or sale changes a level.
	/// </summary>
	public void UpdateIcons()
	{
		foreach(UpgradeListItem pItem in m_pUpgradeList)
		{
			if(pItem == null)
				continue;
			
			if(pItem.m_pUpgradeType == m_eUpgradeSelected)
			{
				pItem.Select();
			}
									
			pItem.SetData(m_pPlayerCar.Upgrades[(int)pItem.m_pUpgradeType]);
		}
	}
	
	/// <summary>
	/// Handles the three garage buttons. Each opens a confirm dialog only if that dialog is not
	/// already open; the work itself happens in the dialog callbacks.
	/// </summary>
	public void ButtonClicked(GarageUpgradeButton.GarageUpgradeButtonOptions action)
	{
		int iLevel = m_pPlayerCar.Upgrades[(int)m_eUpgradeSelected];
		
		
		
		if(action == GarageUpgradeButton.GarageUpgradeButtonOptions.Upgrade)
		{
			AudioManager.Play("button_press_positive");
			if(m_PurchaseDialog == null)
			{
				//Open Dialog for purchase
				iLevel++;
				
				// An upgrade already at level 5 sets the amounts to 0 and opens no dialog.
				if(iLevel > 5)
				{
					m_PurchaseDialogInfo.m_sSoftAmount = "0";
					m_PurchaseDialogInfo.m_sHardAmount = "0";
				}
				else
				{
					// iLevel-1 is the current level, the same index UpdateDisplay uses for the
					// displayed cost.
					m_PurchaseDialogInfo.m_sSoftAmount = GeneralCarFunctions.GetUpgradeCost(m_pDataCar, m_eUpgradeSelected, iLevel-1, true).ToString();
					m_PurchaseDialogInfo.m_sHardAmount = GeneralCarFunctions.GetUpgradeCost(m_pDataCar, m_eUpgradeSelected, iLevel-1, false).ToString();
					m_PurchaseDialogInfo.m_sItemName = Constants.UPGRADE_NAMES[(int)m_eUpgradeSelected] + " Upgrade?";
					
					int currentPrice = m_pPlayerCar.GetCurrentPrice();
				
					UnrankedProgression nextClass = ProgressionManager.Instance.GetUnrankedClassInfo(m_pPlayerCar.classLvl+1);
					int carThreshold = nextClass.iXpThreshold;
					
					int price = GeneralCarFunctions.GetUpgradeCost(m_pDataCar, m_eUpgradeSelected, iLevel-1, true);
				
					// Warns when the car's current price plus this soft cost reaches the next
					// class's threshold. Example: price 9500 plus a 600 cost against a 10000
					// threshold shows the warning. No warning appears at the top class.
					if(currentPrice+price >= carThreshold && m_pPlayerCar.classLvl != Constants.MAX_CLASS_LEVEL)
					{
						// The warning is prepended to the shared body text;
						// PurchaseDialogButtonClicked resets the body so warnings do not pile up.
						m_PurchaseDialogInfo.m_sBody = "[FF0000]This upgrade will increase your car's class![-]\n" + m_PurchaseDialogInfo.m_sBody;
					}
					
					m_PurchaseDialog = m_pPanelManager.OpenDialog(m_PurchaseDialogInfo, DialogManager.DialogTypes.PurchaseDialog);
				}
				
				
			}
		}
		else if(action == GarageUpgradeButton.GarageUpgradeButtonOptions.Downgrade)
		{
			AudioManager.Play("button_press_negative");
			// Nothing can be removed at level 0, so no sell dialog opens; the negative sound still
			// plays.
			if(iLevel <= 0)
			{
				return;
			}
			
			if(m_SellDialog == null)
			{
				//Open Dialog for sale
				m_SellDialogInfo.m_sItemName = string.Empty;
				m_SellDialog = m_pPanelManager.OpenDialog(m_SellDialogInfo, DialogManager.DialogTypes.Sell);
				
			}
		}
		else if(action == GarageUpgradeButton.GarageUpgradeButtonOptions.Tune)
		{
			
			// Tuning that is already bought opens the tuning panel directly. Otherwise a purchase
			// dialog opens first.
			if(m_pPlayerCar.isTuningPurchased == 1)
			{
				AudioManager.Play("button_tap");
				m_pPanelManager.OpenPanel(PanelManager.PanelNames.GarageTuning);
			}
			else
			{
				if(m_PurchaseTuningDialog == null)
				{
					AudioManager.Play("button_press_positive");
					//Open Dialog for purchase
					if(m_PurchaseTuningDialog == null)
					{
						m_PurchaseTuningDialog = m_pPanelManager.OpenDialog(m_PurchaseTuningDialogInfo, DialogManager.DialogTypes.PurchaseDialog);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Writes the car back into the player car list and saves before leaving, so changes such as
	/// classLvl persist.
	/// </summary>
	public override void GoBack()
	{
		AudioManager.Play("button_tap");
		DataManager.Instance.GetPlayerCars().UpdateCar(m_pPlayerCar);
		DataManager.Instance.SavePlayerCars();
		base.GoBack();
	}
	
	/// <summary>
	/// Currency is passed as float and truncated toward zero to whole numbers for the readout.
	/// </summary>
	private void UpdateCurrencyLabel(float soft, float hard)
	{
		UpdateMoneyReadout((int)soft, (int)hard);
	}
	
	/// <summary>
	/// Button 0 confirms the tuning purchase and button 1 cancels, in the order given to
	/// Initialize. Only soft currency is checked and spent.
	/// </summary>
	private void PurchaseTuningDialogButtonClicked(int nButton)
	{
		
		switch(nButton)
		{
		case 0:
			AudioManager.Play("purchase_part");
			if(StatsManager.Instance.SoftCurrency >= m_pDataCar.iTuningCost)
			{
				// The flag is set and currency spent before saving, so the purchase is stored
				// together with the tuning unlock.
				m_pPlayerCar.isTuningPurchased = 1;
				
				StatsManager.Instance.SoftCurrency -= m_pDataCar.iTuningCost;
				UpdateCurrencyLabel(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);
				
				Analytics.LogEvent("Garage_BuyTuning", "Session", FuriousSoaring.PlaySessionID.ToString(), "PlayerCarID", m_pPlayerCar.dCar.Sprite);
				
				DataManager.Instance.SavePlayerCars();
				
				// The dialog is closed and its handle cleared before the tuning panel opens, so a
				// later Tune click can open it again.
				m_pPanelManager.CloseDialog(m_PurchaseTuningDialog);
				m_PurchaseTuningDialog = null;
				
				//jump to tuning panel by default
				m_pPanelManager.OpenPanel(PanelManager.PanelNames.GarageTuning);

			}
			else
			{
				AudioManager.Play("negative2");
				Analytics.LogEvent("Garage_BuyTuning_Canceled", "Session", FuriousSoaring.PlaySessionID.ToString(), "PlayerCarID", m_pPlayerCar.dCar.Sprite);
				m_pPanelManager.CloseDialog(m_PurchaseTuningDialog);
				m_PurchaseTuningDialog = null;
				
				// Not enough money swaps the tuning dialog for the shared notification, unless
				// that notification is already open.
				if(m_NotificationDialog == null)
				{
					m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
				}
			}
			break;
		case 1:
			Analytics.LogEvent("Garage_BuyTuning_Canceled", "Session", FuriousSoaring.PlaySessionID.ToString(), "PlayerCarID", m_pPlayerCar.dCar.Sprite);
			AudioManager.Play("button_tap");
			m_pPanelManager.CloseDialog(m_PurchaseTuningDialog);
			m_PurchaseTuningDialog = null;
			break;
		}
	}
	
	/// <summary>
	/// Closes the money notification and clears its handle so a later shortfall can show it again.
	/// </summary>
	private void NotificationDialogButtonClicked(int nButton)
	{
		AudioManager.Play("button_tap");
		m_pPanelManager.CloseDialog(m_NotificationDialog);
		m_NotificationDialog = null;
	}
	
	/// <summary>
	/// Button 0 removes one level of the selected upgrade without refunding anything; button 1 just
	/// closes the dialog. Both paths close the sell dialog and clear its handle at the end.
	/// </summary>
	private void SellDialogButtonClicked(int nButton)
	{
		//See whether we sold or not
		switch(nButton)
		{
		case 0:
			AudioManager.Play("button_tap");
		
			int iLevel = m_pPlayerCar.Upgrades[(int)m_eUpgradeSelected];
			iLevel--;
			
			// A level already at 0 becomes -1 here and is clamped back with no other change. Only
			// a real decrease updates stats and saves.
			if(iLevel < 0)
			{
				iLevel = 0;
			}
			else
			{
				if(iLevel <= 0)
				{
					m_pDowngradeSprite.color = Color.grey;
				}
				Analytics.LogEvent("Upgrade_Downgrade_" + Constants.UPGRADE_NAMES[(int)m_eUpgradeSelected], 
					"PlayerCarID", m_pPlayerCar.dCar.Sprite, "Level", iLevel.ToString(), "Session", FuriousSoaring.PlaySessionID.ToString());
				// The level is written before UpdateIcons and DetermineNewClassLevel, which both
				// read it.
				m_pPlayerCar.Upgrades[(int)m_eUpgradeSelected] = iLevel;
				
				UpdateIcons();
				m_pPlayerCar.classLvl = DetermineNewClassLevel();
				
				DataManager.Instance.SavePlayerCars();
				// Keeps the installed-upgrade count in step with the removal and saves the stats
				// separately from the cars.
				StatsManager.Instance.UpgradesInstalled--;
				StatsManager.Instance.Save ();
			}
			
			// Refreshes the class label and progress slider whether or not a level was removed.
			SetCarData(m_pPlayerCar, m_pDataCar);
			
			break;
		case 1:
			AudioManager.Play("button_tap");
			break;
		}
		
		m_pPanelManager.CloseDialog(m_SellDialog);
		m_SellDialog = null;
	}
	
	/// <summary>
	/// Button 0 tries to buy the next level of the selected upgrade and button 1 cancels; both
	/// paths close the dialog. The body text is reset first because ButtonClicked may have
	/// prepended a class warning.
	/// </summary>
	private void PurchaseDialogButtonClicked(int nButton)
	{
		m_PurchaseDialogInfo.m_sBody = "Are you sure you want to buy";
		//See whether we purchased or not
		switch(nButton)
		{
		case 0:
		
			int iLevel = m_pPlayerCar.Upgrades[(int)m_eUpgradeSelected];
			iLevel++;
			
			// A level already at 5 is clamped and nothing is bought.
			if(iLevel > 5)
			{
				iLevel = 5;
			}
			else
			{
				// Reaching level 5 greys the upgrade button in advance; the shortfall branch turns
				// it back to white.
				if(iLevel >= 5)
				{
					m_pUpgradeSprite.color = Color.grey;
				}
			
			
				// Costs are looked up at iLevel-1, the level before the purchase, matching the
				// amounts shown in the dialog.
				int softcost = GeneralCarFunctions.GetUpgradeCost(m_pDataCar, m_eUpgradeSelected, iLevel-1, true);
				int hardcost = GeneralCarFunctions.GetUpgradeCost(m_pDataCar, m_eUpgradeSelected, iLevel-1, false);
				//Purchase this
				if(StatsManager.Instance.SoftCurrency < softcost || StatsManager.Instance.HardCurrency < hardcost)
				{
					// Not bought: the upgrade button stays usable.
					m_pUpgradeSprite.color = Color.white;
					AudioManager.Play("negative2");
					if(m_NotificationDialog == null)
					{
						m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
					}
				}
				else
				{
					AudioManager.Play("purchase_part");
					Analytics.LogEvent("Upgrade_Upgrade__" + Constants.UPGRADE_NAMES[(int)m_eUpgradeSelected], 
						"PlayerCarID", m_pPlayerCar.dCar.Sprite, "Level", iLevel.ToString(), "Session", FuriousSoaring.PlaySessionID.ToString());
					
					StatsManager.Instance.UpgradesInstalled++;
					
					// Both currencies are deducted, and the readout is refreshed right away.
					StatsManager.Instance.SoftCurrency -= softcost;
					StatsManager.Instance.HardCurrency -= hardcost;
					UpdateCurrencyLabel(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);
					
					// The new level is stored before UpdateIcons and the class recalculation,
					// which read it.
					m_pPlayerCar.Upgrades[(int)m_eUpgradeSelected] = iLevel;
					
					UpdateIcons();
					m_pPlayerCar.classLvl = DetermineNewClassLevel();
				
					m_pPlayerCar.IsFullyUpgraded();
					
					DataManager.Instance.SavePlayerCars();
				}
			}
			
			SetCarData(m_pPlayerCar, m_pDataCar);
			break;
		case 1:
			AudioManager.Play("button_tap");
			break;
		}
		
		m_pPanelManager.CloseDialog(m_PurchaseDialog);
		m_PurchaseDialog = null;
		
	}
	
	private int DetermineNewClassLevel()
	{
		// Returns the class just below the first threshold that total XP has not reached. Example:
		// XP 4200 with class 3's threshold at 5000, and lower thresholds already reached, returns
		// 2. XP below class 0's threshold returns -1. XP that reaches every threshold returns
		// MAX_CLASS_LEVEL.
		int totalexp = GeneralCarFunctions.GetCarTotalExp(m_pPlayerCar, m_pDataCar);
		
		// The loop bound of 11 ties class lookups to the range 0 to 10, and the classLvl !=
		// MAX_CLASS_LEVEL test in ButtonClicked relies on the same range.
		for(int i = 0; i < 11; i++)
		{
			if(totalexp < ProgressionManager.Instance.GetUnrankedClassInfo(i).iXpThreshold)
			{
				return i-1;
			}
		}
		
		return Constants.MAX_CLASS_LEVEL;
	}
}
