/*
 * Shows the player's soft and hard currency in two labels, writing INFINITE instead of a number
 * when StatsManager flags that currency as unlimited. OnActivate refreshes both labels from
 * StatsManager's current balances.
 */
using UnityEngine;

public class MoneyReadout : MonoBehaviour
{
    #region members

    public UILabel m_pSoftLabel;
    public UILabel m_pHardLabel;

    #endregion

    #region methods

    /// <summary>
    /// The passed amount is ignored for any currency flagged infinite.
    /// </summary>
    public void UpdateMoneyReadout(int soft, int hard)
    {
        if (!StatsManager.Instance.PlayerHasInfiniteSoftCurrency)
        {
            m_pSoftLabel.text = soft.ToString();
        }
        else
        {
            m_pSoftLabel.text = "INFINITE";
        }

        if (!StatsManager.Instance.PlayerHasInfiniteHardCurrency)
        {
            m_pHardLabel.text = hard.ToString();
        }
        else
        {
            m_pHardLabel.text = "INFINITE";
        }
    }

    public void OnActivate()
    {
        UpdateMoneyReadout(StatsManager.Instance.SoftCurrency, StatsManager.Instance.HardCurrency);
    }

    public void OnDeactivate()
    {
    }

    #endregion
}
