// Stand-in for Prime31 StoreKit's StoreKitManager (billing: always answers unpaid).
using System;
using System.Collections.Generic;
using UnityEngine;

// The store answers on the next frame, from a StoreKitManager object made for the answer.
public class StoreKitManager : MonoBehaviour {
	public static event Action<List<StoreKitProduct>> productListReceived;
	public static event Action<StoreKitTransaction> purchaseSuccessful;
	public static event Action<string> purchaseFailed;
	public static event Action<string> purchaseCancelled;

	Action answer;

	internal static void AnswerNextFrame(Action a) {
		new GameObject("StoreKitManager").AddComponent<StoreKitManager>().answer = a;
	}

	internal static void RaiseProductListReceived(List<StoreKitProduct> products) {
		if (productListReceived != null)
			productListReceived(products);
	}

	internal static void RaisePurchaseFailed(string error) {
		if (purchaseFailed != null)
			purchaseFailed(error);
	}

	// Only a test calls this: the stand-in itself never reports a payment.
	public static void RaisePurchaseSuccessful(StoreKitTransaction transaction) {
		if (purchaseSuccessful != null)
			purchaseSuccessful(transaction);
	}

	void Update() {
		Destroy(gameObject);
		answer();
	}
}
