// Stand-in for Prime31 StoreKit's StoreKitProduct (billing: always answers unpaid).
public class StoreKitProduct {
	public string productIdentifier;
	public string formattedPrice;
}
