// The currency shop: the grid the packs are laid out in and the pack row it copies for each
// Constants.CURRENCY_ID (label, icon, dollar price), kept out of sight as a template.
using Names = PanelManager.PanelNames;

class ShopPanels : PanelPlaceholder
{
    public override Names[] Panels => new[] { Names.CurrencyShop };

    public override void Build(IBasePanel panel)
    {
        CurrencyShopPanel shop = (CurrencyShopPanel)panel;
        shop.m_pCashGrid = Placeholders.Child<UIGrid>(panel.gameObject, "m_pCashGrid");
        shop.m_pCashItem = Placeholders.Template<CurrencyShopItem>(panel, "m_pCashItem");
    }
}
