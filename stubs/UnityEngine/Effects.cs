// Stand-in for Unity's Animation, AnimationState, ParticleEmitter and ParticleSystem (Unity cannot be had here; values are only kept).
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimationState {
		public string name;
		public float speed = 1f;
		public float time;
	}

	public class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		bool playing;

		public AnimationState this[string name] {
			get {
				AnimationState s;
				if (!states.TryGetValue(name, out s)) {
					s = new AnimationState();
					s.name = name;
					states[name] = s;
				}
				return s;
			}
		}

		public bool isPlaying { get { return playing; } }

		public bool Play() {
			playing = true;
			return true;
		}

		public bool Play(string animation) {
			this[animation].time = 0f;
			playing = true;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f) {
			Play(animation);
		}

		public void Stop() {
			playing = false;
		}
	}

	public class ParticleEmitter : Behaviour {
		public bool emit = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public Vector3 worldVelocity = Vector3.zero;
		public Vector3 localVelocity = Vector3.zero;
		public float angularVelocity;

		public void ClearParticles() {
		}
	}

	public class ParticleSystem : Component {
		public bool enableEmission = true;
		public float startSize = 1f;
		public float startSpeed = 5f;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play(bool withChildren = true) {
			playing = true;
		}

		public void Stop(bool withChildren = true) {
			playing = false;
		}

		public void Clear(bool withChildren = true) {
		}
	}
}
