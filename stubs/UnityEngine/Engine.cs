// Stand-in for the Unity engine, not its code: the frame loop that the host runs, coroutines, time,
// input, the screen, the log and quitting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// The host's side of the stand-in: it builds the scene, says what the mouse is over and runs frames.
	/// </summary>
	public static class Engine {
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<GameObject> s_destroy = new List<GameObject>();
		internal static bool s_loaded;
		private static GameObject s_entered;
		private static int s_frame;

		/// <summary>The object under the mouse, as the host says; there is no picking.</summary>
		public static GameObject over;
		public static bool quit;

		public static IEnumerable<GameObject> objects { get { return s_objects.Where(go => go.m_inScene); } }

		public static void Clear() {
			s_objects.Clear();
			s_coroutines.Clear();
			s_destroy.Clear();
			s_loaded = quit = Input.mouseButton = Input.s_wasDown = false;
			over = s_entered = null;
			s_frame = 0;
			Time.time = 0f;
			Screen.showCursor = true;
		}

		/// <summary>Takes an object and its children out of the scene, to be copied by Instantiate.</summary>
		public static GameObject Prefab(GameObject go) {
			foreach(GameObject child in go.Hierarchy())
				child.m_inScene = false;
			return go;
		}

		public static void Run(float seconds) {
			for(int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0 && !quit; i--)
				Frame();
		}

		public static void Frame() {
			s_loaded = true;
			foreach(Behaviour behaviour in Behaviours())
				if(!behaviour.m_awoken)
					Enable(behaviour);
			foreach(Behaviour behaviour in Behaviours())
				if(behaviour.enabled && !behaviour.m_started) {
					behaviour.m_started = true;
					Send(behaviour, "Start");
				}
			// FixedUpdate runs once per frame in this stub, before mouse events and Update, unlike
			// Unity, where it runs on its own fixed step, zero or more times a frame.
			Call("FixedUpdate");

			GameObject hovered = over && over.activeInHierarchy && over.GetComponents<Collider>().Any(c => c.enabled) ? over : null;
			if(hovered != s_entered) {
				if(s_entered)
					SendAll(s_entered, "OnMouseExit");
				s_entered = hovered;
				if(hovered)
					SendAll(hovered, "OnMouseEnter");
			}
			if(hovered && Input.GetMouseButtonDown(0))
				SendAll(hovered, "OnMouseDown");

			Call("Update");
			foreach(Coroutine coroutine in s_coroutines.ToArray())
				if(coroutine.ready)
					coroutine.Step();
			s_coroutines.RemoveAll(c => c.m_done);

			foreach(GameObject destroyed in s_destroy) {
				destroyed.transform.parent = null;
				foreach(GameObject go in destroyed.Hierarchy()) {
					go.m_destroyed = true;
					s_objects.Remove(go);
				}
			}
			s_destroy.Clear();
			Input.s_wasDown = Input.mouseButton;
			Input.keyDown = KeyCode.None;
			Time.time = ++s_frame * Time.deltaTime;
		}

		internal static List<Behaviour> Behaviours() {
			return s_objects.Where(go => go.m_inScene && go.activeInHierarchy).SelectMany(go => go.GetComponents<Behaviour>()).ToList();
		}

		internal static void Enable(Behaviour behaviour) {
			if(!behaviour.m_awoken) {
				behaviour.m_awoken = true;
				Send(behaviour, "Awake");
			}
			if(behaviour.enabled)
				Send(behaviour, "OnEnable");
		}

		private static void Call(string message) {
			foreach(Behaviour behaviour in Behaviours())
				if(behaviour.enabled && behaviour.gameObject.activeInHierarchy)
					Send(behaviour, message);
		}

		private static void SendAll(GameObject go, string message) {
			foreach(MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
				Send(behaviour, message);
		}

		private static void Send(Behaviour behaviour, string message) {
			for(Type type = behaviour.GetType(); type != typeof(Behaviour); type = type.BaseType) {
				MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if(method != null) {
					method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}

	public class Coroutine {
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal bool m_done;
		private object m_wait;

		internal void Step() {
			if(!m_routine.MoveNext())
				m_done = true;
			m_wait = m_routine.Current;
		}

		/// <summary>Stops with its object; else waits a frame, for its seconds, or for the coroutine it yielded.</summary>
		internal bool ready {
			get {
				if(!m_owner || !m_owner.gameObject.activeInHierarchy)
					m_done = true;
				if(m_done)
					return false;
				WaitForSeconds seconds = m_wait as WaitForSeconds;
				Coroutine other = m_wait as Coroutine;
				return seconds != null ? Time.time >= seconds.m_end - 0.0001f : other == null || other.m_done;
			}
		}
	}

	public class WaitForSeconds {
		internal float m_end;

		public WaitForSeconds(float seconds) {
			m_end = Time.time + seconds;
		}
	}

	public class Time {
		public static float time { get; internal set; }
		/// <summary>
		/// Every frame here is exactly 1/60 s, unlike Unity, where deltaTime follows the real frame
		/// time; Time.time is the frame count times this.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
	}

	public enum KeyCode { None = 0, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51 }

	public class Input {
		/// <summary>Set by the host: the mouse, button 0 held, and the key pressed for the next frame.</summary>
		public static Vector3 mousePosition;
		public static bool mouseButton;
		public static KeyCode keyDown;
		internal static bool s_wasDown;

		/// <summary>
		/// The button number is ignored in this stub, so every button reads as button 0, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButton(int button) {
			return mouseButton;
		}

		public static bool GetMouseButtonDown(int button) {
			return mouseButton && !s_wasDown;
		}

		/// <summary>
		/// Only one key per frame can be down here, the one the host set.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) {
			return key == keyDown;
		}
	}

	public class Screen {
		public static bool showCursor = true;
		public static int width = 800, height = 600;
	}

	public class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}
	}

	public class Application {
		public static void Quit() {
			Engine.quit = true;
		}
	}
}
