// Stand-in for the game engine (UnityEngine): objects, components and their look-ups. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything a scene or a bundle holds.
	/// </summary>
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// Copies a GameObject with its children and components into the current scene.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return ((GameObject)(Object)original).Copy(null) as T;
		}

		/// <summary>
		/// Removes a GameObject and its children from the scene at once; OnDestroy runs on each behaviour.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = (GameObject)obj;
			Engine.DestroyTree(gameObject);
			gameObject.transform.SetParent(null);
		}

		/// <summary>
		/// The components of type T on active GameObjects of the current scene.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.roots.ToList().SelectMany(root => root.GetComponentsInChildren<T>()).ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// A new object stands at the root of the current scene.
		/// </summary>
		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.roots.Add(this);
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Searches this object and then its parents; only active objects count, as in the engine.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default(T);
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return new T[0];
			}
			return components.OfType<T>()
				.Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive)))
				.ToArray();
		}

		/// <summary>
		/// A copy of this object, its components (field by field) and its children, under parent.
		/// </summary>
		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(name) { activeSelf = activeSelf };
			copy.transform.SetParent(parent);
			foreach (Component component in components)
			{
				Component clone = component.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			foreach (Transform child in transform.children.ToList())
			{
				child.gameObject.Copy(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		internal virtual Component Clone()
		{
			return (Component)MemberwiseClone();
		}
	}

	/// <summary>
	/// Parent and children of a GameObject.
	/// </summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }
		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// The direct child with that name, or null.
		/// </summary>
		public Transform Find(string childName)
		{
			return children.FirstOrDefault(child => child.name == childName);
		}

		public void SetParent(Transform newParent)
		{
			if (parent != null)
			{
				parent.children.Remove(this);
			}
			else
			{
				Engine.roots.Remove(gameObject);
			}

			parent = newParent;

			if (parent != null)
			{
				parent.children.Add(this);
			}
			else if (!gameObject.destroyed)
			{
				Engine.roots.Add(gameObject);
			}
		}
	}

	/// <summary>
	/// A script: the frame loop calls its private Start, Update, OnDestroy and OnAudioFilterRead by name.
	/// </summary>
	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}

		internal override Component Clone()
		{
			MonoBehaviour clone = (MonoBehaviour)base.Clone();
			clone.started = false;
			return clone;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
