// Stand-in for the Greystripe ad plug-in's GreystripeManager (no ads here: no ad is ever fetched).
using System;

public class GreystripeManager {
	public static event Action<string> failedToFetchAdEvent;
	public static event Action fetchedAdEvent;
}
