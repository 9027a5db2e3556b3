// Stand-in for Unity's AudioSource, AudioClip and AudioListener (Unity cannot be had here; nothing is heard).
using System;

namespace UnityEngine {
	public class AudioClip : Object {
		public float length;

		// a clip with the length its WAV data gives
		internal static AudioClip FromWav(byte[] d) {
			AudioClip c = new AudioClip();
			int bits = 16, dataSize = 0, channels = 1, frequency = 44100;
			for (int at = 12; at + 8 <= d.Length; ) {
				string id = System.Text.Encoding.ASCII.GetString(d, at, 4);
				int size = BitConverter.ToInt32(d, at + 4);
				if (id == "fmt " && at + 24 <= d.Length) {
					channels = BitConverter.ToInt16(d, at + 10);
					frequency = BitConverter.ToInt32(d, at + 12);
					bits = BitConverter.ToInt16(d, at + 22);
				} else if (id == "data") {
					dataSize = Math.Min(size, d.Length - at - 8);
				}
				at += 8 + size + (size & 1);
			}
			int frame = Math.Max(1, channels * bits / 8);
			c.length = frequency > 0 ? (float)(dataSize / frame) / frequency : 0f;
			return c;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		[NonSerialized] bool playing;
		[NonSerialized] double started;

		// playing lasts the clip's length in real time
		public bool isPlaying {
			get { return playing && clip != null && EngineHost.realtime - started < clip.length; }
		}

		public void Play() {
			playing = true;
			started = EngineHost.realtime;
		}

		public void Stop() {
			playing = false;
		}

		public void PlayOneShot(AudioClip clip) {
		}
	}

	public class AudioListener : Behaviour {
	}
}
