// Stand-in for Prime31's Facebook plug-in (sign-in not available here: a post reports an error).
using System;

public class Facebook {
	public static readonly Facebook instance = new Facebook();

	public void postMessage(string message, Action<string, object> completionHandler) {
		completionHandler("Not signed in to Facebook.", null);
	}
}
