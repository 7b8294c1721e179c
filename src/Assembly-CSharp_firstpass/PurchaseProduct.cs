/// <summary>
/// Four purchasable products: three slot options and RemoveAds.
/// </summary>
public enum PurchaseProduct
{
	Slots_6,
	Slots_10,
	Slots_10_After_6,
	RemoveAds
}
