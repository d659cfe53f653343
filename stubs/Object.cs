// Stand-in for the Unity engine (not Unity's code): Object, GameObject, Component, Transform and
// the behaviours, with Unity's observable lifecycle rules. EngineHost runs the frames.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool mDestroyed;

		public string name { get; set; }

		/// <summary>False for null and for a destroyed object, as in Unity.</summary>
		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.mDestroyed;
		}

		public static void Destroy(Object obj)
		{
			EngineHost.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			// There is one scene only, so nothing is unloaded.
		}

		/// <summary>The first live component of type T on an object active in the hierarchy.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			return EngineHost.FindObjectOfType<T>();
		}
	}

	public sealed class GameObject : Object
	{
		private readonly List<Component> mComponents = new List<Component>();
		private bool mActiveSelf = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			EngineHost.AddRoot(this);
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get; private set; }

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal List<Component> Components { get { return mComponents; } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value)
			{
				return;
			}
			mActiveSelf = value;
			EngineHost.Refresh(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			EngineHost.Refresh(this);
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component component in mComponents)
			{
				if (component is T found && component)
				{
					return found;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			var found = new List<T>();
			foreach (Component component in mComponents)
			{
				if (component is T match && component)
				{
					found.Add(match);
				}
			}
			return found.ToArray();
		}

		/// <summary>Calls the named method on every behaviour of an active object.</summary>
		public void SendMessage(string methodName)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component component in mComponents.ToArray())
			{
				if (component is MonoBehaviour behaviour && behaviour)
				{
					behaviour.CallMessage(methodName);
				}
			}
		}

		private void Attach(Component component)
		{
			component.gameObject = this;
			component.name = name;
			mComponents.Add(component);
			EngineHost.AddComponent(component);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component, IEnumerable
	{
		private readonly List<Transform> mChildren = new List<Transform>();

		public Transform parent { get; private set; }

		public Vector3 position { get; set; }

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int index)
		{
			return mChildren[index];
		}

		public void SetParent(Transform newParent)
		{
			if (parent != null)
			{
				parent.mChildren.Remove(this);
			}
			else
			{
				EngineHost.RemoveRoot(gameObject);
			}
			parent = newParent;
			if (parent != null)
			{
				parent.mChildren.Add(this);
			}
			else
			{
				EngineHost.AddRoot(gameObject);
			}
			EngineHost.Refresh(gameObject);
		}

		/// <summary>The direct child with that name, or null.</summary>
		public Transform Find(string childName)
		{
			foreach (Transform child in mChildren)
			{
				if (child.gameObject.name == childName)
				{
					return child;
				}
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return mChildren.ToArray().GetEnumerator();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mIsOn;
		internal bool mStarted;

		/// <summary>Calls a parameterless method by name, private ones too; false when there is none.</summary>
		private static readonly Dictionary<(System.Type, string), MethodInfo> sMessages = new Dictionary<(System.Type, string), MethodInfo>();

		/// <summary>Calls a parameterless method by name, private ones too; false when there is none.</summary>
		internal bool CallMessage(string methodName)
		{
			MethodInfo method = FindMessage(methodName);
			if (method == null)
			{
				return false;
			}
			if (CallMethod(method) is IEnumerator routine)
			{
				EngineHost.StartCoroutine(this, routine);
			}
			return true;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return EngineHost.StartCoroutine(this, (IEnumerator)CallMethod(FindMessage(methodName)));
		}

		private MethodInfo FindMessage(string methodName)
		{
			if (sMessages.TryGetValue((GetType(), methodName), out MethodInfo found))
			{
				return found;
			}
			for (System.Type type = GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				found = type.GetMethod(methodName,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, System.Type.EmptyTypes, null);
				if (found != null)
				{
					break;
				}
			}
			sMessages[(GetType(), methodName)] = found;
			return found;
		}

		/// <summary>Exceptions thrown by the game's method pass on as they are.</summary>
		private object CallMethod(MethodInfo method)
		{
			try
			{
				return method.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.Invoke(this, methodName, time);
		}
	}

	public class ScriptableObject : Object
	{
	}
}
