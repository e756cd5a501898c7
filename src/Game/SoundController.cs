/*
 * Keeps one Sound per SND in Sounds. The first Play for a key creates its object and AudioSource
 * and loads the clip from Sounds/ plus the enum name. The other calls look the sound up through
 * Get and do nothing for an unknown key. Stop both destroys the object and drops the key, while
 * SetDestroy decides whether the object goes with the active scene or is kept.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

namespace Game {
	/// <summary>
	/// Plays one Sound per SND, with its clip from Resources/Sounds. A sound played with destroy
	/// false is kept across scene loads. Volume is the level FadeIn brings a sound up to.
	/// </summary>
	public class SoundController : MonoBehaviour {
		public float Volume = 1f;
		public Dictionary<SND, Sound> Sounds = new Dictionary<SND, Sound>();

		public void Play(SND snd, bool loop, float volume, bool destroy) {
			Sound s = Get(snd);
			// A Sound whose object was destroyed compares equal to null, so it is rebuilt and its
			// entry replaced.
			if (s == null) {
				GameObject go = new GameObject(snd.ToString());
				s = go.AddComponent<Sound>();
				s.source = go.AddComponent<AudioSource>();
				s.source.clip = Resources.Load<AudioClip>("Sounds/" + snd);
				Sounds[snd] = s;
			}
			s.Play(loop, volume);
			SetDestroy(snd, destroy);
		}

		public void Pause(SND snd, bool pause) {
			Sound s = Get(snd);
			if (s != null) s.Pause(pause);
		}

		public void PauseAll(bool pause) {
			foreach (Sound s in Sounds.Values) {
				if (s != null) s.Pause(pause);
			}
		}

		public void Stop(SND snd) {
			Sound s = Get(snd);
			if (s != null) {
				s.source.Stop();
				Destroy(s.gameObject);
				Sounds.Remove(snd);
			}
		}

		public void FadeIn(SND snd, float dur) {
			Sound s = Get(snd);
			if (s != null) s.Fade(Volume, dur, false);
		}

		public void FadeOut(SND snd, float dur, bool stop) {
			Sound s = Get(snd);
			if (s != null) s.Fade(0, dur, stop);
		}

		public void SetDestroy(SND snd, bool destroy) {
			Sound s = Get(snd);
			if (s == null) return;
			if (destroy) {
				// Moving it into the active scene lets the next scene load destroy it with that
				// scene's roots.
				SceneManager.MoveGameObjectToScene(s.gameObject, SceneManager.GetActiveScene());
			} else {
				DontDestroyOnLoad(s.gameObject);
			}
		}

		Sound Get(SND snd) {
			Sound s;
			Sounds.TryGetValue(snd, out s);
			return s;
		}
	}
}
