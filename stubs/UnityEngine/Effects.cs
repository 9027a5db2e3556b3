// Stand-in for Unity's Animation, AnimationState, ParticleEmitter and ParticleSystem (Unity cannot be had here; values are only kept).

namespace UnityEngine {
	// the game only sets the states' values, nothing reads them back
	public class AnimationState {
		public float speed;
		public float time;
	}

	public class Animation : Behaviour {
		bool playing;

		public AnimationState this[string name] {
			get { return new AnimationState(); }
		}

		public bool isPlaying { get { return playing; } }

		public bool Play() {
			playing = true;
			return true;
		}

		public bool Play(string animation) {
			playing = true;
			return true;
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

		public void Play() {
		}
	}
}
