// Stand-in for the Unity engine: its UI components, Analytics and the Unity Ads service (which
// shows no real video: it prints that one shows and answers Finished).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color = new Color(0, 0, 0, 1);
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public void SetAllDirty() { }
	}

	public class Outline : Behaviour {
		public Color effectColor;
	}

	public class Slider : Behaviour {
		public class SliderEvent {
			List<Action<float>> listeners = new List<Action<float>>();
			public void AddListener(Action<float> call) { listeners.Add(call); }
			internal void Invoke(float value) { listeners.ForEach(l => l(value)); }
		}

		float current;
		public SliderEvent onValueChanged = new SliderEvent();

		/// <summary>Setting a new value calls the onValueChanged listeners.</summary>
		public float value {
			get { return current; }
			set {
				if (value == current) return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	/// <summary>The list moves only where it is put, so there is no movement to stop.</summary>
	public class ScrollRect : Behaviour {
		public void StopMovement() { }
	}
}

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
		}
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;
		public static bool isSupported { get { return true; } }
		public static void Initialize(string appId, bool testMode) { initialized = true; }
		public static bool IsReady() { return initialized; }

		public static void Show(string zoneId, ShowOptions options) {
			Debug.Log("Unity Ads: a video shows");
			options.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
