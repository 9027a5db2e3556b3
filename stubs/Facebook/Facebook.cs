// Stand-in for Prime31's Facebook plug-in (sign-in not available here: a post reports an error).
using System;

public class Facebook {
	static Facebook _instance;

	public static Facebook instance {
		get {
			if (_instance == null)
				_instance = new Facebook();
			return _instance;
		}
	}

	public void postMessage(string message, Action<string, object> completionHandler) {
		completionHandler("Not signed in to Facebook.", null);
	}
}
