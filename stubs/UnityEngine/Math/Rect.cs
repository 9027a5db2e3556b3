// Stand-in for Unity's UnityEngine.Rect (engine not available here).
namespace UnityEngine {
	public struct Rect {
		// only passed to ReadPixels, which reads nothing here
		public Rect(float x, float y, float width, float height) {
		}
	}
}
