// Stand-in for the Unity engine: its objects, components, scripts and frame loop, plainly, so the
// game's scripts run without the engine. EngineStandIn holds the calls that only the stand-in has.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name { get; set; }

		/// <summary>Copies a GameObject, its components and its children into the scene.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			// Only a GameObject original works here, whereas Unity also accepts a component,
			// copies that component's whole object and returns the copied component.
			var copy = EngineStandIn.Copy(original as GameObject, null);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			copy.Live();
			return copy as T;
		}

		public static void Destroy(Object obj) { EngineStandIn.destroys.Add(obj); }

		public static T FindObjectOfType<T>() where T : Component {
			return EngineStandIn.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool live;
		bool active = true;
		public string tag = "Untagged";
		// Every object gets a RectTransform, so UI objects and others are built alike.
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return live && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string name) : this(name, false) { }

		/// <summary>Stand-in only: a prefab is kept out of the scene; only its copies run.</summary>
		public GameObject(string name, bool prefab) {
			this.name = name;
			transform = new RectTransform { gameObject = this };
			components.Add(transform);
			if (!prefab) Live();
		}

		internal void Live() {
			live = true;
			EngineStandIn.scene.Add(this);
			foreach (Transform child in transform.children) child.gameObject.Live();
			if (transform.parent == null && activeInHierarchy) EngineStandIn.Enable(this);
		}

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) EngineStandIn.Enable(this);
			if (was && !activeInHierarchy) EngineStandIn.Disable(this);
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			if (activeInHierarchy && component is MonoBehaviour script) EngineStandIn.Wake(script);
			return component;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value) {
			var args = value == null ? new object[0] : new[] { value };
			bool received = false;
			foreach (var script in components.OfType<MonoBehaviour>().ToList())
				received |= EngineStandIn.Call(script, methodName, args);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) {
			// Matches the whole name only, whereas Unity's Find also accepts a path with slashes.
			return EngineStandIn.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return EngineStandIn.scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>() {
			// Includes inactive children, whereas Unity's GetComponentsInChildren skips them
			// unless includeInactive is true.
			return gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
		}

		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
		internal Component Clone() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool stopped;
		internal int frame;
		internal float at;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			EngineStandIn.invokes.Add(new EngineStandIn.Pending { owner = this, name = methodName, at = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke(string methodName) {
			EngineStandIn.invokes.RemoveAll(i => i.owner == this && i.name == methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			var coroutine = new Coroutine { owner = this, routine = routine };
			EngineStandIn.coroutines.Add(coroutine);
			EngineStandIn.Step(coroutine);
			return coroutine;
		}

		/// <summary>Also ends the coroutine that calls it, after its current step.</summary>
		public void StopAllCoroutines() {
			foreach (var coroutine in EngineStandIn.coroutines.Where(c => c.owner == this)) coroutine.stopped = true;
		}
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position {
			// Adds only the parent's position and ignores its rotation and scale, which Unity
			// applies.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name); }

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			localRotation = Quaternion.Euler(localRotation.eulerAngles + new Vector3(xAngle, yAngle, zAngle));
		}
	}

	public class RectTransform : Transform { }

	public class YieldInstruction { }

	public class WaitForEndOfFrame : YieldInstruction { }

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	/// <summary>The engine's part that only the stand-in has: the scene, its frames and its messages.</summary>
	public static class EngineStandIn {
		internal class Pending { public MonoBehaviour owner; public string name; public float at, repeat; }
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> destroys = new List<Object>();
		static float fixedTime;
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>Empties the scene and resets the engine's state (for tests).</summary>
		public static void Reset() {
			scene.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear();
			Time.time = 0; Time.frameCount = 0; Time.timeScale = 1; fixedTime = 0;
			Physics2D.gravity = new Vector2(0, -9.81f);
			Input.touches.Clear(); Input.nextTouches.Clear();
		}

		/// <summary>Runs one frame of 1/Application.targetFrameRate seconds.</summary>
		public static void Frame() {
			Time.frameCount++;
			// deltaTime is set from the target rate rather than measured as in Unity, and a rate
			// of zero or less counts as 60.
			Time.deltaTime = Time.timeScale / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			Time.time += Time.deltaTime;
			Input.touches.AddRange(Input.nextTouches);
			Input.nextTouches.Clear();
			foreach (var script in Running()) {
				if (!script.started && script.enabled && script.gameObject.activeInHierarchy) {
					script.started = true;
					Call(script, "Start");
				}
			}
			// Fixed steps of Time.fixedDeltaTime catch up with the frame, so a frame may run none or several.
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
				foreach (var script in Running()) Call(script, "FixedUpdate");
			foreach (var body in scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
				if (!body.isKinematic) body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
			foreach (var script in Running()) Call(script, "Update");
			foreach (var pending in invokes.Where(i => i.at <= Time.time).ToList()) {
				if (pending.repeat > 0) pending.at += pending.repeat; else invokes.Remove(pending);
				if (pending.owner.gameObject.live) Call(pending.owner, pending.name);
			}
			foreach (var coroutine in coroutines.ToList()) {
				if (coroutine.stopped || !coroutine.owner.gameObject.activeInHierarchy) coroutines.Remove(coroutine);
				else if (coroutine.frame <= Time.frameCount && coroutine.at <= Time.time) Step(coroutine);
			}
			Input.touches.Clear();
			foreach (var obj in destroys.Distinct().ToList()) {
				if (obj is GameObject go) Remove(go);
				else if (obj is Component c && c.gameObject.components.Remove(c) && c is MonoBehaviour s) Call(s, "OnDestroy");
			}
			destroys.Clear();
		}

		/// <summary>Tells every script that the application goes to (true) or comes back from (false) the background.</summary>
		public static void Pause(bool paused) {
			foreach (var script in Running()) Call(script, "OnApplicationPause", paused);
		}

		static List<MonoBehaviour> Running() {
			return scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(s => s.enabled).ToList();
		}

		static void Remove(GameObject go) {
			if (!go.live) return;
			if (go.activeInHierarchy) Disable(go);
			foreach (var script in go.components.OfType<MonoBehaviour>()) if (script.awoken) Call(script, "OnDestroy");
			foreach (var child in go.transform.children.ToList()) Remove(child.gameObject);
			go.live = false;
			scene.Remove(go);
			invokes.RemoveAll(i => i.owner.gameObject == go);
			coroutines.RemoveAll(c => c.owner.gameObject == go);
		}

		internal static void Wake(MonoBehaviour script) {
			if (!script.awoken) {
				script.awoken = true;
				Call(script, "Awake");
			}
			if (script.enabled) Call(script, "OnEnable");
		}

		internal static void Enable(GameObject go) {
			foreach (var script in go.components.OfType<MonoBehaviour>().ToList()) Wake(script);
			foreach (var child in go.transform.children.ToList()) if (child.gameObject.activeSelf) Enable(child.gameObject);
		}

		internal static void Disable(GameObject go) {
			foreach (var script in go.components.OfType<MonoBehaviour>().ToList()) if (script.enabled) Call(script, "OnDisable");
			foreach (var child in go.transform.children.ToList()) if (child.gameObject.activeSelf) Disable(child.gameObject);
		}

		internal static GameObject Copy(GameObject original, Transform parent) {
			var copy = new GameObject(original.name + (parent == null ? "(Clone)" : ""), true) { tag = original.tag };
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.parent = parent;
			foreach (var component in original.components.Skip(1)) {
				// MemberwiseClone leaves fields pointing at the original's objects and components,
				// whereas Unity's Instantiate points references within the copied hierarchy at the
				// copies.
				var clone = component.Clone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour script) script.awoken = script.started = false;
				copy.components.Add(clone);
			}
			foreach (var child in original.transform.children) Copy(child.gameObject, copy.transform);
			if (!original.activeSelf) copy.SetActive(false);
			return copy;
		}

		internal static void Step(Coroutine coroutine) {
			bool more = coroutine.routine.MoveNext();
			if (!more || coroutine.stopped) {
				coroutines.Remove(coroutine);
				return;
			}
			var wait = coroutine.routine.Current as WaitForSeconds;
			// Any other yield, WaitForEndOfFrame included, resumes in the next frame's coroutine
			// pass, whereas Unity resumes WaitForEndOfFrame at the end of the same frame.
			coroutine.at = wait == null ? 0 : Time.time + wait.seconds;
			coroutine.frame = Time.frameCount + 1;
		}

		/// <summary>Calls a script's method by name whatever its access, as the engine does; false when it has none.</summary>
		internal static bool Call(object target, string name, params object[] args) {
			var key = (target.GetType(), name, args.Length);
			if (!methods.TryGetValue(key, out var method)) {
				for (var type = target.GetType(); method == null && type != null; type = type.BaseType)
					method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
				methods[key] = method;
			}
			if (method == null) return false;
			try {
				method.Invoke(target, args);
			}
			catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			return true;
		}
	}
}
