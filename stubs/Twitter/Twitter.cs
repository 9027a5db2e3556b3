// Stand-in for the Twitter sign-in plug-in (sign-in not available here: a post reports an error).
using System;

public class Twitter {
	public static Twitter instance = new Twitter();

	public void postMessage(string message, Action sent, Action<string> failed) {
		failed("Not signed in to Twitter.");
	}
}
