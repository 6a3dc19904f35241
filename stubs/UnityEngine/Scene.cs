// Stand-in for the Unity engine: the scene of GameObjects, their components and transforms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			// The copy keeps the original's name; Unity's Instantiate adds "(Clone)" to it.
			GameObject copy = original.Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		// Takes effect at the end of the frame, children included.
		public static void Destroy(GameObject obj) {
			Application.destroyed.Add(obj);
		}
	}

	public class GameObject : Object {
		// The loaded scene; prefabs stay out of it.
		internal static List<GameObject> scene = new List<GameObject>();
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool _active = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			scene.Add(this);
		}

		internal bool live {
			get { return scene.Contains(this) && _active && (transform.parent == null || transform.parent.gameObject.live); }
		}

		public Collider2D collider2D {
			get { return GetComponent<Collider2D>(); }
		}

		public void SetActive(bool value) {
			_active = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		// Takes this object and its children out of the scene, so that it only serves Instantiate.
		public void MakePrefab() {
			scene.Remove(this);
			foreach (Transform child in transform.children)
				child.gameObject.MakePrefab();
		}

		internal GameObject Copy(Transform parent) {
			GameObject copy = new GameObject(name) { tag = tag, _active = _active };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.rotation = transform.rotation;
			foreach (Component component in components)
				copy.components.Add(component.CopyTo(copy));
			foreach (Transform child in transform.children.ToList())
				child.gameObject.Copy(copy.transform);
			return copy;
		}

		internal void SendMessage(string method, object value) {
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
				behaviour.Call(method, value);
		}

		public static GameObject Find(string name) {
			return scene.FirstOrDefault(o => o.live && o.name == name);
		}

		public static GameObject FindWithTag(string tag) {
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, where Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return scene.Where(o => o.live && o.tag == tag).ToArray();
		}

		internal static IEnumerable<T> All<T>() {
			return scene.Where(o => o.live).SelectMany(o => o.components.OfType<T>()).ToList();
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public Rigidbody2D rigidbody2D {
			get { return GetComponent<Rigidbody2D>(); }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		internal Component CopyTo(GameObject owner) {
			// A shallow copy, so a list or dictionary field stays shared with the original, where
			// Unity gives each instance its own serialized fields.
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	// Translation only: a child keeps its place relative to its parent.
	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		Transform _parent;

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent {
			get { return _parent; }
			set {
				Vector3 world = position;
				if (_parent != null)
					_parent.children.Remove(this);
				_parent = value;
				if (_parent != null)
					_parent.children.Add(this);
				position = world;
			}
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public static void print(object message) {
			Console.WriteLine(message);
		}

		// Messages reach private methods by name, as the engine's do.
		internal void Call(string method, object value) {
			MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info != null)
				info.Invoke(this, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}
}
