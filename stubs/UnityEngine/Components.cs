// Stand-in for the Unity engine, not its code: the built-in components that the scripts use. Nothing
// is drawn; what would be drawn is kept as values the host can read.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>A plain perspective camera from its transform.</summary>
	public class Camera : Behaviour {
		private const float FieldOfView = 60f;

		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go ? go.GetComponent<Camera>() : null;
			}
		}

		/// <summary>The direction through a screen point, one unit deep along the camera's forward.</summary>
		private Vector3 Direction(Vector3 screenPoint) {
			float tan = MathF.Tan(FieldOfView * MathF.PI / 360f);
			float aspect = (float)Screen.width / Screen.height;
			return transform.rotation * new Vector3((2f * screenPoint.x / Screen.width - 1f) * tan * aspect, (2f * screenPoint.y / Screen.height - 1f) * tan, 1f);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return transform.position + Direction(position) * position.z;
		}

		public Ray ScreenPointToRay(Vector3 position) {
			return new Ray(transform.position, Direction(position));
		}
	}

	public class AnimationClip : Object {
		public float length, frameRate = 30f;
	}

	public class AnimationState {
		public float time, speed = 1f;
	}

	/// <summary>Keeps each state's time and speed; a clip here has no curves, so Sample moves nothing.</summary>
	public class Animation : Behaviour {
		public AnimationClip clip;
		private Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] {
			get {
				if(!m_states.ContainsKey(name))
					m_states[name] = new AnimationState();
				return m_states[name];
			}
		}

		public void Sample() { }
	}

	public struct AnimatorStateInfo {
		internal string m_name;

		public bool IsName(string name) {
			return name == m_name;
		}
	}

	/// <summary>
	/// Parameters without a controller: floats, bools and set triggers, kept by name. The current state
	/// is whatever name the host gives it.
	/// </summary>
	public class Animator : Behaviour {
		private static List<string> s_names = new List<string>();
		public bool stabilizeFeet;
		public string state = "";
		public Dictionary<string, float> floats = new Dictionary<string, float>();
		public Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public HashSet<string> triggers = new HashSet<string>();

		public static int StringToHash(string name) {
			if(!s_names.Contains(name))
				s_names.Add(name);
			return s_names.IndexOf(name);
		}

		public float GetFloat(int id) {
			float value;
			floats.TryGetValue(s_names[id], out value);
			return value;
		}

		public void SetFloat(int id, float value) {
			floats[s_names[id]] = value;
		}

		/// <summary>Moves the value toward its target, the more slowly the longer dampTime.</summary>
		public void SetFloat(int id, float value, float dampTime, float deltaTime) {
			float current = GetFloat(id);
			SetFloat(id, current + (value - current) * deltaTime / (dampTime + deltaTime));
		}

		public bool GetBool(string name) {
			bool value;
			bools.TryGetValue(name, out value);
			return value;
		}

		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { m_name = state };
		}
	}

	/// <summary>
	/// There is no nav mesh and no root motion here, so the agent itself walks its transform straight to
	/// the destination at its speed, whatever updatePosition and updateRotation say.
	/// </summary>
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f;
		public bool updatePosition = true, updateRotation = true;
		private Vector3 m_destination;

		void Awake() {
			m_destination = transform.position;
		}

		public bool SetDestination(Vector3 target) {
			m_destination = target;
			return true;
		}

		public float remainingDistance { get { return Vector3.Distance(transform.position, m_destination); } }

		public Vector3 desiredVelocity {
			get {
				float distance = remainingDistance;
				return distance > 0f ? (m_destination - transform.position) * (speed / distance) : Vector3.zero;
			}
		}

		void Update() {
			float distance = remainingDistance, step = speed * Time.deltaTime;
			transform.position = distance <= step ? m_destination : transform.position + desiredVelocity * Time.deltaTime;
		}
	}

	public class Rigidbody : Component {
		public Quaternion rotation { get { return transform.rotation; } }

		public void MoveRotation(Quaternion rot) {
			transform.rotation = rot;
		}
	}

	public class Material : Object {
		public int renderQueue = 2000;
	}

	public class Renderer : Component {
		public Material[] materials = new Material[0];
	}

	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position;
			public Color color;
			public float size;
		}

		/// <summary>What SetParticles last gave, for the host to read.</summary>
		public Particle[] particles = new Particle[0];

		public void SetParticles(Particle[] particles, int size) {
			this.particles = new Particle[size];
			Array.Copy(particles, this.particles, size);
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public struct LayerMask {
		/// <summary>Unity's built-in layers; the host adds the project's own from index 8.</summary>
		public static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName) {
			return names.IndexOf(layerName);
		}
	}

	public class Gizmos {
		public static Color color;

		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
