using UnityEngine;

namespace Game {
	// One sound on an object of its own, so that it goes with the scene unless it is kept.
	public class Sound : MonoBehaviour {
		public AudioSource source;
		float sVolume;
		float eVolume;
		float duration;
		float time;
		bool stop;
		int phase = -1;

		void Update() {
			// Phase -1 is idle and 0 is fading; a fade that stops the sound destroys it at the end.
			if (phase == 0) {
				time += GC.dt;
				if (time >= duration) {
					source.volume = eVolume;
					phase = -1;
					if (stop) {
						source.Stop();
						Destroy(gameObject);
					}
				} else {
					source.volume = Mathf.Lerp(sVolume, eVolume, time / duration);
				}
			}
		}

		public void Fade(float ev, float dur, bool stop) {
			sVolume = source.volume;
			eVolume = ev;
			duration = dur;
			this.stop = stop;
			time = 0;
			phase = 0;
		}

		public void Play(bool loop, float volume) {
			source.loop = loop;
			source.volume = volume;
			source.Play();
			phase = -1;
		}

		public void Pause(bool pause) {
			if (pause) {
				source.Pause();
			} else {
				source.UnPause();
			}
		}
	}
}
