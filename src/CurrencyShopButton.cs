/*
 * Relays a click to the registered callback together with the option chosen in the inspector. A
 * button whose Initialize never ran ignores clicks.
 */
using UnityEngine;

public class CurrencyShopButton : MonoBehaviour
{
    public enum CurrencyShopOptions
    {
        EarnFreeSC,
        RemoveAds,
    }

    public delegate void OnCurrencyClickCallback(CurrencyShopOptions action);

    public CurrencyShopOptions Action;

    public OnCurrencyClickCallback onCurrencyClickCallback;

    public void Initialize(OnCurrencyClickCallback callback)
    {
        onCurrencyClickCallback = callback;
    }

    public void OnClick()
    {
        if (onCurrencyClickCallback != null)
        {
            onCurrencyClickCallback(Action);
        }
    }
}
