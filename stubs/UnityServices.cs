// Stand-in for the Unity engine: the device's services (PlayerPrefs, Application, Screen, Input),
// the camera, 2D physics without collisions, and the renderers, animations and sounds as plain state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>Kept in a small file in the working folder, as the device keeps them between starts.</summary>
	public static class PlayerPrefs {
		const string File = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, object>();
					if (System.IO.File.Exists(File)) {
						foreach (var parts in System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')))
							values[parts[0]] = parts[1] == "i" ? int.Parse(parts[2]) : (object)float.Parse(parts[2], CultureInfo.InvariantCulture);
					}
				}
				return values;
			}
		}

		static void Set(string key, object value) {
			Values[key] = value;
			// Each set rewrites the whole file at once, whereas Unity keeps changes in memory
			// until PlayerPrefs.Save or the application quits.
			System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : "f") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return Values.TryGetValue(key, out var v) && v is int i ? i : 0; }
		public static float GetFloat(string key) { return Values.TryGetValue(key, out var v) && v is float f ? f : 0; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }

		public static void DeleteAll() {
			Values.Clear();
			System.IO.File.Delete(File);
		}
	}

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
		Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
		Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Hungarian, Unknown
	}

	public static class Application {
		public static int targetFrameRate = -1;
		public static void OpenURL(string url) { Debug.Log("Opening URL: " + url); }

		/// <summary>The machine's UI culture, by its English name ("Chinese (Simplified)" is ChineseSimplified).</summary>
		public static SystemLanguage systemLanguage {
			get {
				for (var culture = CultureInfo.CurrentUICulture; culture.Name != ""; culture = culture.Parent) {
					if (Enum.TryParse(new string(culture.EnglishName.Where(char.IsLetter).ToArray()), out SystemLanguage language))
						return language;
				}
				return SystemLanguage.Unknown;
			}
		}
	}

	public static class Screen {
		public static int width = 1280, height = 720, sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class QualitySettings {
		public static int vSyncCount;
	}

	public static class Resources {
		public static void UnloadUnusedAssets() { }
	}

	public static class Handheld {
		public static void Vibrate() { }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		internal static List<Touch> touches = new List<Touch>(), nextTouches = new List<Touch>();
		public static bool multiTouchEnabled;
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		/// <summary>Stand-in only: a touch that begins at this screen point in the next frame.</summary>
		public static void AddTouch(Vector2 screenPosition) {
			nextTouches.Add(new Touch { position = screenPosition, phase = TouchPhase.Began });
		}
	}

	/// <summary>An orthographic camera centred on its position.</summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		/// <summary>
		/// This returns the first Camera found, whereas Unity's Camera.main returns the enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
		float Unit { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			return new Vector3(transform.position.x + (p.x - Screen.width / 2f) * Unit, transform.position.y + (p.y - Screen.height / 2f) * Unit, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			return new Vector3((p.x - transform.position.x) / Unit + Screen.width / 2f, (p.y - transform.position.y) / Unit + Screen.height / 2f, p.z);
		}
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);

		/// <summary>Only the point is tested: it returns the enabled collider under the origin.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) {
			return new RaycastHit2D {
				collider = EngineStandIn.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>())
					.FirstOrDefault(c => c.enabled && (origin - (Vector2)c.transform.position).magnitude <= c.radius)
			};
		}
	}

	/// <summary>A circle around its object.</summary>
	public class Collider2D : Behaviour {
		public float radius = 1;
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
		/// <summary>
		/// The force is added straight to the velocity with no mass or time step, unlike Unity,
		/// where the default force mode changes velocity by force over mass through time.
		/// </summary>
		public void AddForce(Vector2 force) { velocity += force; }
	}

	public class Sprite : Object { }

	public class Font : Object { }

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
	}

	/// <summary>Every clip lasts one second.</summary>
	public class Animation : Behaviour {
		public string clip = "default";
		float end = float.NegativeInfinity;
		public bool isPlaying { get { return Time.time < end; } }
		public bool Play() { return Play(clip); }

		public bool Play(string animation) {
			clip = animation;
			end = Time.time + 1;
			return true;
		}
	}

	public class Animator : Behaviour {
		public float speed = 1;
	}

	public class AudioSource : Behaviour {
		public float volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// The flag stays true until Stop, whereas Unity's isPlaying turns false by itself when a
		/// clip that does not loop ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
