/*
 * Stand-in for the Unity engine, which is not rebuilt here: objects, components and the transform
 * hierarchy, with only the members that the scripts call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		private string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		internal virtual bool IsDestroyed {
			get { return destroyed; }
		}

		// An object made from the original, named after it, at that place, and live from the next frame.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// The clone gets only a new transform: none of the original's components or children
			// are copied, unlike Unity, whose Instantiate copies the whole object.
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return original is GameObject ? (Object) clone : clone.transform;
		}

		public static void Destroy(Object obj) {
			// Takes effect at once, unlike Unity, which destroys the object only after the current
			// frame's updates.
			obj.destroyed = true;
			Engine.Objects.Remove(obj as GameObject);
		}

		public static implicit operator bool(Object obj) {
			return (object) obj != null && !obj.IsDestroyed;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		internal override bool IsDestroyed {
			get { return destroyed || !gameObject; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource>(); }
		}

		public Rigidbody rigidbody {
			get { return GetComponent<Rigidbody>(); }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		// The engine finds Awake, Start and Update by name, private or not.
		internal void Call(string method) {
			MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info == null)
				return;
			try {
				info.Invoke(this, null);
			} catch (TargetInvocationException e) {
				// An exception in the script reaches the caller of RunFrame or AddComponent here,
				// whereas Unity logs it and goes on with the other scripts.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public Transform transform;

		// The host's part: a new live object with its transform.
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		internal override bool IsDestroyed {
			get { return destroyed || (transform.parent != null && !transform.parent.gameObject); }
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			MonoBehaviour script = component as MonoBehaviour;
			if (script != null)
				script.Call("Awake");
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return (T) components.Find(c => c is T && !c.destroyed);
		}

		public Component GetComponent(string type) {
			return components.Find(c => c.GetType().Name == type && !c.destroyed);
		}
	}

	public class Transform : Component {
		private Transform parentTransform;
		private List<Transform> children = new List<Transform>();

		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		// Degrees about x, y and z, each in 0..360, for a rotation made about z, then x, then y.
		public Vector3 eulerAngles {
			get {
				Quaternion q = rotation;
				double sinX = Math.Max(-1.0, Math.Min(1.0, 2.0 * (q.w * q.x - q.y * q.z)));
				double x = Math.Asin(sinX);
				double y = Math.Atan2(2.0 * (q.w * q.y + q.x * q.z), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
				double z = Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
				return new Vector3(Degrees(x), Degrees(y), Degrees(z));
			}
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public Transform Find(string name) {
			// Only a direct child with exactly this name is found; Unity's Find also follows paths
			// such as a/b.
			return children.Find(c => c.name == name);
		}

		private static float Degrees(double radians) {
			double degrees = radians * 180.0 / Math.PI;
			return (float) (degrees < 0 ? degrees + 360.0 : degrees);
		}
	}
}
