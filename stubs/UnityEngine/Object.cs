// Stand-in for the Unity engine, not its code: scene objects, components and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool m_destroyed;

		internal virtual bool alive { get { return !m_destroyed; } }

		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null) && o.alive;
		}

		/// <summary>
		/// Only a GameObject can be copied here, unlike Unity, which also takes a component; the
		/// clone is awoken at once if the scene runs.
		/// </summary>
		public static Object Instantiate(Object original) {
			GameObject clone = ((GameObject)original).Clone(null);
			clone.Activate();
			return clone;
		}

		/// <summary>
		/// Only a GameObject can be destroyed in this stub, unlike Unity, which also takes a
		/// component; as in Unity, it goes at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			Engine.s_destroy.Add((GameObject)obj);
		}

		public static Object FindObjectOfType(Type type) {
			return Engine.Behaviours().Find(type.IsInstanceOfType);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		internal override bool alive { get { return gameObject; } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		internal Component Copy() {
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
		internal bool m_awoken, m_started;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			// An inactive object gets null back here without the error Unity logs.
			if(!gameObject.activeInHierarchy)
				return null;
			Coroutine coroutine = new Coroutine { m_owner = this, m_routine = routine };
			Engine.s_coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopAllCoroutines() {
			foreach(Coroutine coroutine in Engine.s_coroutines)
				if(coroutine.m_owner == this)
					coroutine.m_done = true;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		internal List<Component> m_components = new List<Component>();
		internal bool m_inScene = true;
		private bool m_active = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.s_objects.Add(this);
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public static GameObject FindGameObjectWithTag(string tag) {
			return Engine.s_objects.Find(go => go.m_inScene && go.activeInHierarchy && go.tag == tag);
		}

		public void SetActive(bool value) {
			if(value == m_active)
				return;
			// Deactivating sends no OnDisable here, unlike Unity.
			m_active = value;
			if(value)
				Activate();
		}

		public Component AddComponent(Type type) {
			foreach(RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if(GetComponent(required.m_type) == null)
					AddComponent(required.m_type);
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			m_components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			return m_components.Find(type.IsInstanceOfType);
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component {
			return m_components.OfType<T>().ToArray();
		}

		internal IEnumerable<GameObject> Hierarchy() {
			yield return this;
			foreach(Transform child in transform.m_children.ToArray())
				foreach(GameObject go in child.gameObject.Hierarchy())
					yield return go;
		}

		/// <summary>Awake (once) and OnEnable for what has just become active, once the scene runs.</summary>
		internal void Activate() {
			if(!Engine.s_loaded || !m_inScene)
				return;
			foreach(GameObject go in Hierarchy())
				if(go.activeInHierarchy)
					foreach(Behaviour behaviour in go.GetComponents<Behaviour>())
						Engine.Enable(behaviour);
		}

		internal GameObject Clone(Transform parent) {
			GameObject clone = new GameObject(name + (parent == null ? "(Clone)" : "")) { tag = tag, layer = layer, m_active = m_active };
			clone.m_components.Clear();
			foreach(Component component in m_components) {
				// A shallow copy: fields that point at the original's children or components still
				// point there, unlike Unity, which points them at the clone's.
				Component copy = component.Copy();
				copy.gameObject = clone;
				clone.m_components.Add(copy);
			}
			clone.transform = (Transform)clone.m_components[0];
			clone.transform.m_children = new List<Transform>();
			clone.transform.m_parent = null;
			clone.transform.parent = parent;
			foreach(Transform child in transform.m_children)
				child.gameObject.Clone(clone.transform);
			return clone;
		}
	}

	/// <summary>
	/// Local position and rotation under a parent; the parent's scale is not applied to its children here.
	/// </summary>
	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Transform parent {
			get { return m_parent; }
			set {
				if(m_parent != null)
					m_parent.m_children.Remove(this);
				m_parent = value;
				if(value != null)
					value.m_children.Add(this);
			}
		}

		public Vector3 position {
			get { return m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition; }
			set { localPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position); }
		}

		public Quaternion rotation {
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index) {
			return m_children[index];
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		internal Type m_type;

		public RequireComponent(Type requiredComponent) {
			m_type = requiredComponent;
		}
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	public class HideInInspector : Attribute { }

	public class SerializeField : Attribute { }
}
