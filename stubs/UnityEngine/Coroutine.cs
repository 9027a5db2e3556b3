// Stand-in for Unity's Coroutine, WaitForSeconds and AsyncOperation (Unity cannot be had here).
using System.Collections;

namespace UnityEngine {
	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal double waitUntil;
		internal int lastFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class AsyncOperation {
		internal bool done;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
	}
}
