/// <summary>
/// Provides purchase hooks that do nothing, plus a purchase check that always returns true.
/// </summary>
public static class FuriousFunctionRegister
{
	public static void PurchaseManager_LoadDelegate(object obj) {}
	public static void PurchaseManager_LoadPurchases(object obj) {}

	public static bool PurchaseManager_CanPurchaseProduct(object obj) { return true; }
}
