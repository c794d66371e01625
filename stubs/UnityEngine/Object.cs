// Stand-in of Unity's object model (Object, GameObject, Component, Transform, MonoBehaviour):
// only what src/ calls. Not Unity; the frame loop that drives it is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// A destroyed object equals null and tests false, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Clones a GameObject with its components (fields copied) and its child objects.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = (GameObject) original;
			GameObject copy = source.Clone(position);
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Marks the object and its children destroyed at once, so they equal null immediately,
		/// whereas Unity waits until after the current Update loop. Only a GameObject can be
		/// passed: a component throws on the cast, where Unity would remove that component.
		/// </summary>
		public static void Destroy(Object obj) {
			if(obj == null) {
				return;
			}
			GameObject go = (GameObject) obj;
			foreach(Transform child in go.transform.children) {
				Destroy(child.gameObject);
			}
			foreach(Component c in go.components) {
				c.destroyed = true;
			}
			go.destroyed = true;
		}

		// There is one scene in a run, so nothing is unloaded.
		public static void DontDestroyOnLoad(Object target) {
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
		}

		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's scripts.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component, new() {
			return (T) Add(new T());
		}

		public Component AddComponent(string className) {
			Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
			return Add((Component) Activator.CreateInstance(type));
		}

		Component Add(Component c) {
			c.gameObject = this;
			components.Add(c);
			Engine.Register(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		internal GameObject Clone(Vector3 position) {
			GameObject copy = new GameObject(name + "(Clone)") { tag = tag, active = active };
			copy.transform.position = position;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			foreach(Component c in components) {
				copy.Add(c.Copy());
			}
			foreach(Transform child in transform.children) {
				GameObject childCopy = child.gameObject.Clone(position + child.position - transform.position);
				childCopy.name = child.gameObject.name;
				childCopy.transform.parent = copy.transform;
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		internal virtual Component Copy() {
			Component copy = (Component) MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}
	}

	public class Transform : Component, IEnumerable {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				if(parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if(value != null) {
					value.children.Add(this);
				}
			}
		}

		public Transform FindChild(string childName) {
			return children.FirstOrDefault(c => c.gameObject.name == childName);
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		/// <summary>
		/// The routine keeps running after its object is destroyed or deactivated, either of which
		/// stops it in Unity, and no Coroutine is returned.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			Engine.StartCoroutine(routine);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}
}
