// Stand-in for Unity's enums and the RequireComponent attribute (Unity cannot be had here).
using System;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum ForceMode { Force, VelocityChange = 2, Acceleration = 5 }
	public enum Space { World, Self }
	public enum PrimitiveType { Plane = 4, Quad }
	public enum TextureFormat { RGB24 = 3, PVRTC_RGBA2 = 31 }
	public enum FilterMode { Bilinear = 1 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8 }
	public enum DeviceOrientation { Unknown, LandscapeLeft = 3, LandscapeRight }
	public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;

		/// <summary>
		/// Only the one-type constructor exists here; Unity's RequireComponent also takes two or
		/// three types.
		/// </summary>
		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}
}
