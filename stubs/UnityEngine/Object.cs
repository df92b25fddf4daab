// Stand-in for Unity's object model: objects, components, scripts and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;

		public string name
		{
			get { return this is Component component ? component.gameObject.name : _name; }
			// Setting a component's name is stored but never read back, since the getter reads the
			// object's name; Unity renames the object instead.
			set { _name = value; }
		}

		/// <summary>A component's object is copied with its children and awoken when active; anything else is copied memberwise.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			// A GameObject is not a Component, so here it is only memberwise cloned and shares its
			// component list; Unity copies the object with its components and children.
			return original is Component component ? (T)(Object)Copy(component, null, component.transform.position, component.transform.rotation) : (T)original.Clone();
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Component
		{
			return (T)Copy(original, parent, position, rotation);
		}

		static Component Copy(Component original, Transform parent, Vector3 position, Quaternion rotation)
		{
			GameObject copy = GameObject.Copy(original.gameObject, parent);
			copy.name = original.gameObject.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Activate(copy, false);
			return copy.components[original.gameObject.components.IndexOf(original)];
		}

		internal Object Clone()
		{
			return (Object)MemberwiseClone();
		}

		public static void Destroy(Object obj)
		{
			// Takes effect at once here, removing a component from its object immediately, whereas
			// Unity destroys after the current frame's update.
			obj.destroyed = true;
			if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.Active<T>().ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value != active)
			{
				active = value;
				Engine.Activate(this, true);
			}
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>A Transform type replaces the object's transform, as a RectTransform does in Unity.</summary>
		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			if (component is Transform)
			{
				components[0] = component;
			}
			else
			{
				components.Add(component);
			}
			Engine.Activate(this, false);
			return component;
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		/// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
		internal IEnumerable<GameObject> Hierarchy(bool includeInactive)
		{
			if (!includeInactive && !active)
			{
				yield break;
			}
			yield return this;
			foreach (Transform child in transform.children.ToArray())
			{
				foreach (GameObject go in child.gameObject.Hierarchy(includeInactive))
				{
					yield return go;
				}
			}
		}

		internal static GameObject Copy(GameObject source, Transform parent)
		{
			GameObject copy = new GameObject(source.name) { active = source.active };
			copy.components.Clear();
			foreach (Component component in source.components)
			{
				Component clone = (Component)component.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				if (clone is MonoBehaviour script)
				{
					script.awoken = script.started = false;
				}
			}
			copy.transform._parent = null;
			copy.transform.children = new List<Transform>();
			copy.transform.SetParent(parent, false);
			foreach (Transform child in source.transform.children)
			{
				Copy(child.gameObject, copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return gameObject.Hierarchy(includeInactive).SelectMany(go => go.components).OfType<T>().ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t._parent)
			{
				T found = t.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Runs to the first yield now; the rest follows in the frames' coroutine step.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up => rotation * Vector3.up;

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			_parent?.children.Remove(this);
			_parent = parent;
			parent?.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		internal Vector3 TransformPoint(Vector3 point)
		{
			point = localPosition + localRotation * Vector3.Scale(localScale, point);
			return _parent == null ? point : _parent.TransformPoint(point);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			if (_parent != null)
			{
				point = _parent.InverseTransformPoint(point);
			}
			Vector3 local = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		/// <summary>
		/// Only width is set, from sizeDelta.x; Unity's rect also has height and position and
		/// depends on the anchors.
		/// </summary>
		public Rect rect => new Rect { width = sizeDelta.x };

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
