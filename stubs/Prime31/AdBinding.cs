// Stand-in for Prime31's iAd AdBinding (no ads here: calls do nothing).
using UnityEngine;

public class AdBinding {
	public static void createAdBanner(bool bannerOnBottom) {
	}

	public static void destroyAdBanner() {
	}

	public static bool isInterstitalLoaded() {
		return false;
	}

	public static void showInterstitial() {
	}

	public static void rotateToOrientation(DeviceOrientation orientation) {
	}
}
