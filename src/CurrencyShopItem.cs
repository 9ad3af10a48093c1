/*
 * Represents one purchasable currency entry. Initialize fills its labels and sprite from the
 * Constants tables at the index of its CURRENCY_ID, and OnClick reports that id back to the
 * callback.
 */
using UnityEngine;

public class CurrencyShopItem : MonoBehaviour
{
    Constants.CURRENCY_ID m_ID;
    public delegate void OnCashClick(Constants.CURRENCY_ID id);

    public UILabel m_pCashLabel;
    public UISprite m_pCashSprite;
    public UILabel m_pDollarAmount;

    public OnCashClick onCashClickCallback;

    public void Initialize(OnCashClick callback, Constants.CURRENCY_ID id)
    {
        onCashClickCallback = callback;
        m_ID = id;
        // Names the object by its zero-padded id, so id 5 becomes "05" and id 12 stays "12".
        name = ((int)id).ToString().PadLeft(2, '0');
        m_pCashLabel.text = Constants.CURRENCY_STRINGS[(int)m_ID];
        m_pCashSprite.spriteName = Constants.CURRENCY_SPRITENAMES[(int)m_ID];
        m_pDollarAmount.text = Constants.CURRENCY_DOLLAR_AMOUNTS[(int)m_ID];
    }

    public void OnClick()
    {
        if (onCashClickCallback != null)
        {
            onCashClickCallback(m_ID);
        }
    }
}
