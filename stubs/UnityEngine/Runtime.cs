// Stand-in for the Unity engine: time, screen, input, the application, resources read from the
// Resources folder beside the build, scenes, audio state and events. The host sets the screen
// (Screen.SetResolution), the input and the data path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Screen {
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Input {
		public static Vector3 mousePosition;
		static bool[] held = new bool[3], washeld = new bool[3];

		// set by the host for the coming frame
		public static void SetMouseButton(int button, bool down) { held[button] = down; }

		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return held[button] && !washeld[button]; }
		public static bool GetMouseButtonUp(int button) { return !held[button] && washeld[button]; }
		// this host has no keyboard
		public static bool GetKeyDown(KeyCode key) { return false; }

		internal static void EndFrame() {
			held.CopyTo(washeld, 0);
		}
	}

	public enum KeyCode { Escape }

	public enum SystemLanguage {
		Chinese, Dutch, English, French, German, Indonesian, Italian, Japanese, Korean, Polish,
		Portuguese, Russian, Spanish, Swedish, Thai, Vietnamese, ChineseSimplified, ChineseTraditional
	}

	public enum RuntimePlatform { LinuxPlayer }

	// The player settings of this build.
	public static class Application {
		public static int targetFrameRate;
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
		public static string identifier = "com.example.program";
		public static string version = "1.0";
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
	}

	public static class SystemInfo {
		// a hash of the machine's name
		public static string deviceUniqueIdentifier {
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}
	}

	public static class Debug {
		public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public class HideInInspector : Attribute {
	}

	public class TextAsset : Object {
		public string text;
	}

	public class Canvas : Behaviour {
	}

	public class Collider2D : Behaviour {
	}

	public class AudioClip : Object {
	}

	// Keeps what it is told; no sound is made.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	// Loads Resources/<path>.* beside the build: text for a TextAsset, any file as a named texture
	// or clip; null when there is no such file.
	public static class Resources {
		public static T Load<T>(string path) where T : Object {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
			if (files.Length == 0) return null;
			Object obj;
			if (typeof(T) == typeof(TextAsset)) obj = new TextAsset { text = File.ReadAllText(files[0]) };
			else if (typeof(T) == typeof(Texture2D)) obj = new Texture2D(1, 1);
			else obj = new AudioClip();
			obj.name = Path.GetFileName(path);
			return obj as T;
		}
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; }

		internal Scene(string name) {
			this.name = name;
		}

		public GameObject[] GetRootGameObjects() {
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in Host.objects) {
				if (go.transform.parent == null && go.scene.name == name) roots.Add(go);
			}
			return roots.ToArray();
		}
	}

	// A load completes on a later frame (Host.Step).
	public static class SceneManager {
		public static void LoadScene(string name) {
			Host.pending = name;
		}

		public static Scene GetActiveScene() {
			return Host.active;
		}

		public static void MoveGameObjectToScene(GameObject go, Scene scene) {
			go.scene = scene;
		}
	}
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) {
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) {
			return values.TryGetValue(name, out value);
		}
	}

	public class AudioMixerGroup : Object {
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0> {
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) {
			listeners.Add(call);
		}

		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> call in listeners) call(arg0);
		}
	}
}
