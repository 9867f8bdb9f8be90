/*
 * Stand-in for the Unity engine, which is not rebuilt here: sound, physics and particle
 * components as plain state. There is no sound device, so a source keeps what it was asked to play.
 */
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		private bool playing;
		private bool paused;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float time;
		public float dopplerLevel = 1f;
		// Every clip that PlayOneShot was asked to play, in order.
		public List<AudioClip> oneShots = new List<AudioClip>();

		public bool isPlaying {
			get { return playing; }
		}

		// A paused source goes on from where it was; otherwise the clip starts from its beginning.
		public void Play() {
			if (!paused)
				time = 0f;
			playing = true;
			paused = false;
		}

		public void Stop() {
			playing = false;
			paused = false;
			time = 0f;
		}

		public void Pause() {
			paused = playing;
			playing = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) {
			oneShots.Add(clip);
		}
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public bool useGravity = true;
	}

	public class ParticleEmitter : Component {
		public bool enabled = true;
		public bool emit = true;
		public Vector3 localVelocity;
	}
}
