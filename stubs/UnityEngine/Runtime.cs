// Stand-in for the Unity engine: levels and frames, time, input, saved values and the few components the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Application {
		public static string loadedLevelName;
		public static bool hasQuit;
		// What builds each scene, by its name; registered by the start.
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static List<GameObject> destroyed = new List<GameObject>();
		static string _nextLevel;

		public static void LoadLevel(string name) {
			_nextLevel = name;
		}

		public static void Quit() {
			hasQuit = true;
		}

		// Start on new behaviours, Update on active ones, physics, then the destroys and the level load.
		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour behaviour in GameObject.All<MonoBehaviour>().Where(b => !b.started)) {
				behaviour.started = true;
				behaviour.Call("Start", null);
			}
			foreach (MonoBehaviour behaviour in GameObject.All<MonoBehaviour>())
				if (behaviour.started && behaviour.gameObject.live)
					behaviour.Call("Update", null);
			Physics2D.Step();
			// A destroyed object leaves the scene as a prefab does.
			foreach (GameObject obj in destroyed)
				obj.MakePrefab();
			destroyed.Clear();
			Input.down.Clear();
			if (_nextLevel != null) {
				GameObject.scene.Clear();
				loadedLevelName = _nextLevel;
				_nextLevel = null;
				levels[loadedLevelName]();
			}
		}
	}

	public static class Time {
		public static float deltaTime;
	}

	public enum KeyCode {
		Escape = 27
	}

	public static class Input {
		public static Vector3 acceleration;
		// The held touch: mouse button 0 and where it is.
		public static bool touching;
		public static Vector3 mousePosition;
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

		// The key goes down before the next frame.
		public static void Press(KeyCode key) {
			down.Add(key);
		}

		public static bool GetKeyDown(KeyCode key) {
			return down.Contains(key);
		}

		public static bool GetMouseButton(int button) {
			return button == 0 && touching;
		}
	}

	// Kept in a text file in the working folder, so that they outlive the program.
	public static class PlayerPrefs {
		const string Path = "prefs.txt";
		static Dictionary<string, int> _values;

		static Dictionary<string, int> values {
			get {
				if (_values == null)
					_values = File.Exists(Path) ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				return _values;
			}
		}

		public static int GetInt(string key) {
			int value;
			values.TryGetValue(key, out value);
			return value;
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
			File.WriteAllLines(Path, values.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll() {
			_values = new Dictionary<string, int>();
			File.Delete(Path);
		}
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public class Animator : Component {
		Dictionary<string, object> _values = new Dictionary<string, object>();

		public void SetInteger(string name, int value) {
			_values[name] = value;
		}

		public void SetBool(string name, bool value) {
			_values[name] = value;
		}

		public int GetInteger(string name) {
			return _values.ContainsKey(name) ? (int)_values[name] : 0;
		}

		public bool GetBool(string name) {
			return _values.ContainsKey(name) && (bool)_values[name];
		}
	}

	public class AudioSource : Component {
		float _volume = 1;

		public float volume {
			get { return _volume; }
			set { _volume = Math.Clamp(value, 0, 1); }
		}
	}

	public class CanvasGroup : Component {
		public float alpha = 1;
		public bool blocksRaycasts = true;
		public bool interactable = true;
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}

	public class Toggle : Component {
		public bool isOn;
	}
}
