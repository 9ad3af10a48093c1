/*
 * Decides after races whether to show a discounted car offer or an upgrade offer, runs the
 * resulting dialogs, and handles buying the offered car. BringUpOffer counts races in
 * m_RaceCounter and, once the designer's race count is reached, uses m_OfferCounter to choose
 * between upgrade rounds and a car round; both counters persist through PlayerPrefs via Save and
 * Load. The selected car and its discounted price stay in fields, so the car dialog, its buy path,
 * the money top-up dialog and BringUpCarOfferAgain all use the same deal. The caller's
 * SpecialOfferClicked callback is stored and reported to when a dialog button is clicked or when a
 * round opens no offer. Initialize must run before any offer is brought up, since it fetches the
 * panel manager and the designer values.
 */
using UnityEngine;
using System;

public class SpecialOfferManager : MonoBehaviour 
{
	// -----------
	// -MEMBERS--
	private const int m_MaxPotentionalCar = 4;

	/// <summary>
	/// When m_OfferCounter equals m_OfferReset the round becomes a car offer instead of an upgrade
	/// offer; m_RaceReset is the number of races needed per offer round.
	/// </summary>
	private int m_OfferReset;
	private int m_OfferCounter;
	private int m_RaceReset;
	private int m_RaceCounter;

    /// <summary>
    /// Discount fractions and their display labels, both indexed by m_SelectedCarOfferIndex.
    /// </summary>
    private float[] m_DiscountFactor;
    private string[] m_DiscountFactorString;
	public delegate void SpecialOfferClicked( int nButton, Constants.SpecialOfferTypes type);
	// The dialogs report their first button (BUY NOW / CAR SHOP) as 0.
	public enum SpecialOfferButton { SO_BUTTON1 = 0 }
	/// <summary>
	/// PlayerPrefs keys under which the two counters are persisted.
	/// </summary>
	private string PP_SpecialOfferCounter = "SpecialOfferCounter";
	private string PP_SpecialOfferRaceCounter = "SpecialOfferRaceCounter";

    /// <summary>
    /// Label color markup: the bracketed code opens a color and "[-]" closes it.
    /// </summary>
    private string m_sDiscountColor = "[FF0000]";
    private string m_sBuyNowText = "[FF0000]BUY NOW[-]";
    private string m_sCarShopText = "[FF0000]CAR SHOP[-]";

	// - Car Offer data
	private DataCar m_SelectedCarOffer;
	/// <summary>
	/// Discounted price of the pending car offer, kept so the buy check, the money top-up and a
	/// reopened dialog all use the same amount.
	/// </summary>
	private int m_SelectedCarOfferPrice;
	/// <summary>
	/// Position of the offered car in the candidate list; it also selects the discount factor and
	/// label.
	/// </summary>
	private int m_SelectedCarOfferIndex;

	// - Dialog Controllers
	private GuideMoneyOfferDialogInfo m_MoneyDialogInfo;
	private IDialog m_MoneyDialog;
	private GuideUpgradeOfferDialogInfo m_UpgradeDialogInfo;
	private IDialog m_UpgradeDialog;
	private GuideCarOfferDialogInfo m_CarDialogInfo;
	private IDialog m_CarDialog;
	private NotificationDialogInfo m_NotificationDialogInfo;
	private IDialog m_NotificationDialog;

	// - Callback from game panel
	public SpecialOfferClicked m_pSpecialOfferClicked;

    // - Local ref incase MonoBehaviour can't work
    private PanelManager m_PanelManager;

	/// <summary>
	/// Set by upgrade rounds without lost traction and read through GetOfferUpgrade; traction
	/// rounds and car rounds leave it unchanged.
	/// </summary>
	private PlayerCar.eUpgrades m_OfferUpgrade;

	// -------------------
	// -MEMBER FUNCTIONS--
	public SpecialOfferManager(){}

	void Save()
	{
		// Both counters are written and flushed together so the offer cadence survives a restart.
		PlayerPrefs.SetInt(PP_SpecialOfferCounter, m_OfferCounter);
		PlayerPrefs.SetInt(PP_SpecialOfferRaceCounter, m_RaceCounter);
		PlayerPrefs.Save();
	}

	void Load()
	{
		// A missing key reads as 0, so a new player starts at the beginning of both cycles.
		m_OfferCounter = PlayerPrefs.GetInt(PP_SpecialOfferCounter);
		m_RaceCounter = PlayerPrefs.GetInt(PP_SpecialOfferRaceCounter);
	}

	/**********************************************************
	 * Initialize
	 *
	 * Info: 
	 **********************************************************/
	public void Initialize()
	{
        m_PanelManager = PanelManager.Instance;

        m_OfferReset = m_PanelManager.designerTools.designerSpecialOffers.m_CarOfferAppearAfter;
        m_RaceReset = m_PanelManager.designerTools.designerSpecialOffers.m_SpecialOfferAppearNumRaces;
        m_DiscountFactor = m_PanelManager.designerTools.designerSpecialOffers.m_DiscountFactor;
        m_DiscountFactorString = m_PanelManager.designerTools.designerSpecialOffers.m_DiscountFactorString;
		
		Load();

		// - Money Dialog -
		m_MoneyDialogInfo = new GuideMoneyOfferDialogInfo();

		// - Upgrade Dialog -
		m_UpgradeDialogInfo = new GuideUpgradeOfferDialogInfo();

		// - Car Offer Dialog -
		m_CarDialogInfo = new GuideCarOfferDialogInfo();

		// - Notification Dialog -
		m_NotificationDialogInfo = new NotificationDialogInfo();


		// Only the buttons, fixed texts and click handlers are set here; each offer fills in its
		// own title and data just before opening its dialog.
		m_MoneyDialogInfo.Initialize("You're a little short on cash. Want to buy what you need?", m_sBuyNowText, "NO THANKS", string.Empty, MoneyDialogClick);
		m_UpgradeDialogInfo.Initialize( string.Empty, m_sCarShopText, "NO THANKS", null, UpgradeDialogClick );
		m_CarDialogInfo.Initialize( string.Empty, m_sBuyNowText, "NO THANKS", null, string.Empty, CarDialogClick );
		m_NotificationDialogInfo.Initialize( string.Empty, NotificationDialogButtonClicked );
	}

	/**********************************************************
	 * Button clicked callbacks
	 *
	 * Info: 
	 **********************************************************/
	private void MoneyDialogClick(int nButton)
	{
		// - Notify GameplayPanel
		if( m_pSpecialOfferClicked != null )
			m_pSpecialOfferClicked(nButton, Constants.SpecialOfferTypes.OFFER_MONEY);

		// - Any button will close
		if(nButton == 0)
		{
			AudioManager.Play("button_tap");
		}
		else if(nButton == 1)
		{
			AudioManager.Play("button_press_negative");
		}
		
		m_PanelManager.CloseDialog(m_MoneyDialog);
		m_MoneyDialog = null;
		// Clearing the callback after the notification means the caller hears about this dialog
		// once.
		m_pSpecialOfferClicked = null;
	}

	/// <summary>
	/// Follows the same pattern as MoneyDialogClick but reports OFFER_UPGRADE.
	/// </summary>
	private void UpgradeDialogClick(int nButton)
	{
		// - Notify GameplayPanel
		if( m_pSpecialOfferClicked != null )
			m_pSpecialOfferClicked(nButton, Constants.SpecialOfferTypes.OFFER_UPGRADE);

		// - Any button will close
		if(nButton == 0)
		{
			AudioManager.Play("button_tap");
		}
		else if(nButton == 1)
		{
			AudioManager.Play("button_press_negative");
		}

		m_PanelManager.CloseDialog(m_UpgradeDialog);
		m_UpgradeDialog = null;
		m_pSpecialOfferClicked = null;
	}
		
	/// <summary>
	/// The buy button doesn't notify the caller directly and keeps the callback set; the outcome
	/// reaches the caller through the money dialog (OFFER_MONEY) or the PURCHASED notification
	/// (OFFER_CAR). The car dialog is closed in every case.
	/// </summary>
	private void CarDialogClick(int nButton)
	{
		if(nButton == 0)
		{
			if(m_SelectedCarOffer != null)
			{
				// - Check money
				if(StatsManager.Instance.SoftCurrency < m_SelectedCarOfferPrice)
				{
					// Preselects the currency pack for the shortfall; the car offer stays pending,
					// so BringUpCarOfferAgain can show it again after the top-up.
					int nIndex = FindMinimumIAP(m_SelectedCarOffer, StatsManager.Instance.SoftCurrency);
					m_MoneyDialogInfo.SetIAPIndex(nIndex);

					// - Open Money Dialog
					if(m_MoneyDialog == null)
					{
						m_MoneyDialog = m_PanelManager.OpenDialog(m_MoneyDialogInfo, DialogManager.DialogTypes.GuideMoneyOffer);
					}
				}
				// - Sufficient money
				else
				{
					// Purchase car
                    AudioManager.Play("purchase_car2");
                    // Owned count, money readout and saved garage are all updated before the
                    // notification opens.
                    StatsManager.Instance.CarsOwned += 1;
					StatsManager.Instance.SoftCurrency -= m_SelectedCarOfferPrice;
					PanelManager.Instance.UpdateMoneyReadout( StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency );

					DataPlayerCars playerCars = DataManager.Instance.GetPlayerCars();
					playerCars.BuyCar( m_SelectedCarOffer.ID );
					DataManager.Instance.SavePlayerCars();
					// The bought car is no longer on offer, so BringUpCarOfferAgain shows nothing.
					m_SelectedCarOffer = null;

					// - Notification
					if(m_NotificationDialog == null)
					{
						m_NotificationDialogInfo.m_sTitle = "PURCHASED!";
						m_NotificationDialog = m_PanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
					}
				}
			}
		}
		else if(nButton == 1)
		{
			// - Notify GameplayPanel
			if( m_pSpecialOfferClicked != null )
				m_pSpecialOfferClicked(nButton, Constants.SpecialOfferTypes.OFFER_CAR);

			// - Clear specialOfferClicked
			m_pSpecialOfferClicked = null;

			AudioManager.Play("button_press_negative");
		}

		// - Close car dialog
		m_PanelManager.CloseDialog(m_CarDialog);
		m_CarDialog = null;
	}

	/// <summary>
	/// Reports the finished purchase as OFFER_CAR; unlike the other handlers, it leaves the
	/// callback set.
	/// </summary>
	private void NotificationDialogButtonClicked(int nButton)
	{
		// - Notify GameplayPanel
		if( m_pSpecialOfferClicked != null )
			m_pSpecialOfferClicked(nButton, Constants.SpecialOfferTypes.OFFER_CAR);
		
		// - Any button will close
		AudioManager.Play("button_tap");
		m_PanelManager.CloseDialog(m_NotificationDialog);
		m_NotificationDialog = null;
	}

	/**********************************************************
	 * Finds the first currency pack that covers the missing amount
	 *
	 * Info: 
	 **********************************************************/
	private int FindMinimumIAP(DataCar car, int userSoft)
	{
		// Compares with the discounted price the car is offered at. For example, a price of 8500
		// and 7000 owned gives iDiff 1500, and the first pack larger than 1500 is chosen.
		if(m_SelectedCarOfferPrice < userSoft)
			return 0;

		int iDiff = m_SelectedCarOfferPrice - userSoft;

		for(int i =0; i < Constants.CURRENCY_SOFT_AMOUNT.Length; i++)
		{
			if(Constants.CURRENCY_SOFT_AMOUNT[i] > iDiff)
			{
				return i;
			}
		}

		// When no pack exceeds the shortfall, index 0 is returned, the same as when the player
		// already has enough.
		return 0;
	}

	/**********************************************************
	 * BringbackCarOfferAgain
	 *
	 * Info: Give specialOfferAgain callback
	 **********************************************************/
	public void BringUpCarOfferAgain(SpecialOfferManager.SpecialOfferClicked callback)
	{
		// The callback is replaced even when no dialog opens, and in that case nothing is
		// notified.
		m_pSpecialOfferClicked = callback;

		if(m_SelectedCarOffer != null && m_CarDialog == null)
		{
			m_CarDialogInfo.m_sTitle = "Want to get ahead? I can get you a deal on a new car if you buy now.";
			m_CarDialogInfo.m_pDataCar = m_SelectedCarOffer;
			// Built from the stored price and index, so the reopened text matches the deal first
			// shown.
			m_CarDialogInfo.m_sGeneralText = m_SelectedCarOffer.Name +  "\nOriginal:   " + m_SelectedCarOffer.iBaseCost.ToString() + "\nDiscounted: " 
												+ m_SelectedCarOfferPrice.ToString() + " (" + m_sDiscountColor + m_DiscountFactorString[m_SelectedCarOfferIndex] + "[-])";
			m_CarDialog = m_PanelManager.OpenDialog(m_CarDialogInfo, DialogManager.DialogTypes.GuideCarOffer);
		}
	}

	public PlayerCar.eUpgrades GetOfferUpgrade()
	{
		return m_OfferUpgrade;
	}

	/**********************************************************
	 * BringUpOffer
	 *
	 * Info: Shows an upgrade or car offer once enough races
	 * have been counted
	 **********************************************************/
	public Constants.SpecialOfferTypes BringUpOffer(PlayerCar car, SpecialOfferManager.SpecialOfferClicked callback, bool lostTraction)
	{
		//Show dialog if Offer/Race counter is reached

		++m_RaceCounter;
		
		// With m_RaceReset 3, races 1 and 2 save and return NONE without calling the callback;
		// race 3 resets the counter and runs an offer round.
		if(m_RaceCounter < m_RaceReset)
		{
			Save();
			return Constants.SpecialOfferTypes.NONE;
		}
		m_RaceCounter = 0;	//reset

		Debug.Log("Race Counter for Special Offers: " + m_RaceCounter);
		
		// - Setting Callback
		m_pSpecialOfferClicked = callback;
	
		Constants.SpecialOfferTypes offerType = Constants.SpecialOfferTypes.NONE;

		// With m_OfferReset 2, counter values 0 and 1 give upgrade rounds and 2 gives the car
		// round; the increment below then makes 3, which wraps to 0, so every third round offers a
		// car.
		if(m_OfferCounter != m_OfferReset)
		{
			// - Lost traction offer
			if(lostTraction)
			{
				// Lost traction always brings up the upgrade dialog, without checking
				// affordability or setting m_OfferUpgrade.
				m_UpgradeDialogInfo.m_sTitle = "Your car slipped because your tires can't keep up with your horsepower. Want to upgrade your tires?";
				m_UpgradeDialogInfo.m_pPlayerCar = car;
				
				// An already open dialog isn't reopened, but the round still reports
				// OFFER_UPGRADE.
				if(m_UpgradeDialog == null)
				{
					m_UpgradeDialog = m_PanelManager.OpenDialog(m_UpgradeDialogInfo, DialogManager.DialogTypes.GuideUpgradeOffer);
				}

				offerType = Constants.SpecialOfferTypes.OFFER_UPGRADE;
			}
			else
			{
				m_OfferUpgrade = CheckUpgradesForOffer(car);

				// None means no upgrade is affordable, which leaves offerType at NONE.
				if(m_OfferUpgrade != PlayerCar.eUpgrades.None)
				{
					m_UpgradeDialogInfo.m_sTitle = "You're ready to upgrade the " + m_OfferUpgrade.ToString() +" on your " + car.Name() + ". Do you want to?";
					m_UpgradeDialogInfo.m_pPlayerCar = car;

					if(m_UpgradeDialog == null)
					{
						m_UpgradeDialog = m_PanelManager.OpenDialog(m_UpgradeDialogInfo, DialogManager.DialogTypes.GuideUpgradeOffer);
					}

					offerType = Constants.SpecialOfferTypes.OFFER_UPGRADE;
				}
			}
		}
		else
		{
			// - Car Offer
			BetterList<DataCar> cars = GetPotentialCars();
			
			// With no qualifying car, the round stays NONE and the caller is notified below; the
			// counter still advances and wraps, so the next car round is a full cycle away.
			if(cars.size > 0)
			{
				m_SelectedCarOfferIndex = 0;

				if(cars.size > 1)
				{
					// Random.value can be exactly 1, which makes the product equal size; Mathf.Min
					// clamps it, so with 4 cars the index 4 becomes 3.
					m_SelectedCarOfferIndex = Mathf.Min((int)(UnityEngine.Random.value * cars.size), cars.size - 1);
				}

				float discountFactor = m_DiscountFactor[m_SelectedCarOfferIndex];

				m_SelectedCarOffer = cars[(m_SelectedCarOfferIndex)];
				int iBaseCost = m_SelectedCarOffer.iBaseCost;
				// The cast truncates the discount. For example, base 999 with factor 0.25 gives
				// 249.75 truncated to 249 off, for a price of 750, so fractional amounts round the
				// price up.
				m_SelectedCarOfferPrice = iBaseCost  - (int)(iBaseCost * discountFactor);

				if(m_CarDialog == null)
				{
					m_CarDialogInfo.m_sTitle = "Want to get ahead? I can get you a deal on a new car if buy now.";
					m_CarDialogInfo.m_pDataCar = m_SelectedCarOffer;
					m_CarDialogInfo.m_sGeneralText = m_SelectedCarOffer.Name +  "\nOriginal:   " + iBaseCost.ToString() + "\nDiscounted: " 
															+ m_SelectedCarOfferPrice.ToString() + " (" + m_sDiscountColor + m_DiscountFactorString[m_SelectedCarOfferIndex] + "[-])";
					m_CarDialog = m_PanelManager.OpenDialog(m_CarDialogInfo, DialogManager.DialogTypes.GuideCarOffer);
				}

				offerType = Constants.SpecialOfferTypes.OFFER_CAR;
			}
		}

		// - Failsafe if no panels
		// - Notify GameplayPanel
		if(offerType == Constants.SpecialOfferTypes.NONE)
		{
			if( m_pSpecialOfferClicked != null )
			{
				// Reports button 0 with NONE so the caller can carry on when no dialog opened.
				m_pSpecialOfferClicked(0, Constants.SpecialOfferTypes.NONE);
			}
		}
		
		// - Increment counter
		++m_OfferCounter;

		if(m_OfferCounter > m_OfferReset)
		{
			m_OfferCounter = 0;
		}
		
		Save();
		return offerType;
	}

	/// <summary>
	/// Collects unowned cars that cost more than the player's most expensive car, in catalog order,
	/// and stops at m_MaxPotentionalCar, so catalog cars after the cap is reached are never
	/// considered.
	/// </summary>
	private BetterList<DataCar> GetPotentialCars()
	{
		BetterList<DataCar> potentialCars = new BetterList<DataCar>();

		// Get most expensive own car
		PlayerCar mostExpensiveOwnCar = GetMostExpensiveOwnCar();
		
		DataCar[] allCars = DataManager.Instance.GetCars().GetCars();
		
		foreach(DataCar car in allCars)
		{
			if( IsValidUnownedCar(car.ID) 
				&& mostExpensiveOwnCar.dCar.iBaseCost < car.iBaseCost )
			{
				potentialCars.Add(car);
			}
			
			if(potentialCars.size >= m_MaxPotentionalCar)
			{
				// - Found 4 
				return potentialCars;
			}
		}
		
		return potentialCars;
	}

	private bool IsValidUnownedCar(string carID)
	{
		DataPlayerCars pCars = DataManager.Instance.GetPlayerCars();
		
		for(int i = 0; i < pCars.PlayerCars.Length; i++)
		{
			if(pCars.PlayerCars[i] != null)
			{
				// Null garage slots are skipped, and any ID match counts the car as owned.
				if(pCars.PlayerCars[i].dCar.ID.Equals(carID))
				{
					return false;
				}
			}
		}
		
		return true;
	}

	private PlayerCar GetMostExpensiveOwnCar()
	{
		DataPlayerCars pCars = DataManager.Instance.GetPlayerCars();
		int iPrevCost = 0;
		int iCurrCost = 0;
		PlayerCar mostExpensiveCar = null;
		
		// - Parsing all player cars, getting highest player car cost
		for(int i = 0; i < pCars.PlayerCars.Length; i++)
		{
			if(pCars.PlayerCars[i] != null)
			{
				iCurrCost = pCars.PlayerCars[i].dCar.iBaseCost;
				
				// The zero check takes the first non-null car as the starting best; a later car
				// replaces it only when strictly dearer, so ties keep the earlier slot.
				if(iPrevCost == 0 || iPrevCost < iCurrCost)
				{
					iPrevCost = iCurrCost;
					mostExpensiveCar = pCars.PlayerCars[i];
				}
			}
		}
		
		return mostExpensiveCar;
	}

	private PlayerCar.eUpgrades CheckUpgradesForOffer(PlayerCar car)
	{
		if(car == null)
			return PlayerCar.eUpgrades.None;
		
		// Upgrades are tried in a fixed priority order and the first affordable one wins, so Tires
		// is offered only when none of the others can be bought.
		if(IsUpgradeAffordable(car, PlayerCar.eUpgrades.Turbo))
		{
			return PlayerCar.eUpgrades.Turbo;
		}
		
		if(IsUpgradeAffordable(car, PlayerCar.eUpgrades.Engine))
		{
			return PlayerCar.eUpgrades.Engine;
		}
		
		if(IsUpgradeAffordable(car, PlayerCar.eUpgrades.Efficiency))
		{
			return PlayerCar.eUpgrades.Efficiency;
		}
		
		if(IsUpgradeAffordable(car, PlayerCar.eUpgrades.Intake))
		{
			return PlayerCar.eUpgrades.Intake;
		}
		
		if(IsUpgradeAffordable(car, PlayerCar.eUpgrades.Nitro))
		{
			return PlayerCar.eUpgrades.Nitro;
		}
		
		if(IsUpgradeAffordable(car, PlayerCar.eUpgrades.Weight))
		{
			return PlayerCar.eUpgrades.Weight;
		}
		
		if(IsUpgradeAffordable(car, PlayerCar.eUpgrades.Tires))
		{
			return PlayerCar.eUpgrades.Tires;
		}
		
		return PlayerCar.eUpgrades.None;
	}

	private bool IsUpgradeAffordable(PlayerCar car, PlayerCar.eUpgrades upgrade)
	{
		int currentLevel = car.Upgrades[(int)upgrade];

		// Level 5 is the top level (there is no sixth to buy), so it is never offered.
		if(currentLevel >= 5)
			return false;
		
		// Both costs of the next level are fetched, and the upgrade counts as affordable only when
		// soft and hard currency each cover theirs.
		int iSoftCost = GeneralCarFunctions.GetUpgradeCost(car.dCar, upgrade, currentLevel, true);
		int iHardCost = GeneralCarFunctions.GetUpgradeCost(car.dCar, upgrade, currentLevel, false);
		
		if(StatsManager.Instance.SoftCurrency >= iSoftCost && StatsManager.Instance.HardCurrency >= iHardCost)
			return true;
		
		return false;
	}
}
