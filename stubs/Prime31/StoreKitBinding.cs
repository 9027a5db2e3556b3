// Stand-in for Prime31 StoreKit's StoreKitBinding (billing: always answers unpaid).
using System.Collections.Generic;

public class StoreKitBinding {
	// The products requested, known by their ids only: the store has no titles or prices.
	public static void requestProductData(string[] productIdentifiers) {
		List<StoreKitProduct> products = new List<StoreKitProduct>();
		foreach (string id in productIdentifiers)
			products.Add(new StoreKitProduct { productIdentifier = id, formattedPrice = "" });
		StoreKitManager.AnswerNextFrame(() => StoreKitManager.RaiseProductListReceived(products));
	}

	public static void purchaseProduct(string productIdentifier, int quantity) {
		StoreKitManager.AnswerNextFrame(() => StoreKitManager.RaisePurchaseFailed("The store is not available: nothing was charged."));
	}
}
