// Stand-in for Prime31 StoreKit's StoreKitTransaction (billing: always answers unpaid).
public class StoreKitTransaction {
	public string productIdentifier;
}
