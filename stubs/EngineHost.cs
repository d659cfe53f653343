// Stand-in for the Unity engine (not Unity's code): the player loop that the host program drives.
// It keeps the scene's objects, calls Awake/OnEnable/Start/Update/OnDisable by Unity's rules, and
// runs coroutines and Invoke calls when they fall due.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		private const float TimeEpsilon = 0.0001f;

		private class Routine
		{
			public MonoBehaviour Owner;
			public IEnumerator Body;
			public float ResumeAt;
			public int ResumeFrame;
		}

		private class PendingInvoke
		{
			public MonoBehaviour Owner;
			public string MethodName;
			public float DueAt;
			public int DueFrame;
		}

		private static readonly List<GameObject> sRoots = new List<GameObject>();
		private static readonly List<Component> sComponents = new List<Component>();
		private static readonly List<Routine> sRoutines = new List<Routine>();
		private static readonly List<PendingInvoke> sInvokes = new List<PendingInvoke>();
		private static readonly List<string> sSoundsStarted = new List<string>();
		private static double sTime;
		private static int sFrame;
		private static bool sTapPending;

		/// <summary>Root objects in creation order; with their children this is the drawing order.</summary>
		public static IReadOnlyList<GameObject> Roots { get { return sRoots; } }

		/// <summary>Names of the clips started since the host last took them.</summary>
		public static List<string> TakeStartedSounds()
		{
			var started = new List<string>(sSoundsStarted);
			sSoundsStarted.Clear();
			return started;
		}

		/// <summary>Destroys every object and starts the clock again, for a new scene.</summary>
		public static void Reset()
		{
			// As a scene unloads: every behaviour gets OnDisable while the others still live.
			foreach (GameObject root in sRoots.ToArray())
			{
				root.SetActive(false);
			}
			foreach (GameObject root in sRoots.ToArray())
			{
				Destroy(root);
			}
			sRoots.Clear();
			sComponents.Clear();
			sRoutines.Clear();
			sInvokes.Clear();
			sSoundsStarted.Clear();
			sTime = 0;
			sFrame = 0;
			sTapPending = false;
			Time.time = 0;
			Time.deltaTime = 0;
			Input.mouseButtonDown = false;
		}

		/// <summary>A tap on the screen: the mouse button reads as pressed for the next frame.</summary>
		public static void Tap()
		{
			sTapPending = true;
		}

		/// <summary>One frame: Start for new behaviours, Update, then due coroutines and invokes.</summary>
		public static void Step(float deltaTime)
		{
			sFrame++;
			sTime += deltaTime;
			Time.time = (float)sTime;
			Time.deltaTime = deltaTime;
			Input.mouseButtonDown = sTapPending;
			sTapPending = false;

			foreach (Component component in sComponents.ToArray())
			{
				if (component is MonoBehaviour behaviour && behaviour && behaviour.mIsOn && !behaviour.mStarted)
				{
					behaviour.mStarted = true;
					behaviour.CallMessage("Start");
				}
			}
			foreach (Component component in sComponents.ToArray())
			{
				if (component is MonoBehaviour behaviour && behaviour && behaviour.mIsOn && behaviour.mStarted)
				{
					behaviour.CallMessage("Update");
				}
			}
			foreach (Routine routine in sRoutines.ToArray())
			{
				if (sRoutines.Contains(routine) && routine.ResumeFrame <= sFrame && Time.time + TimeEpsilon >= routine.ResumeAt)
				{
					Advance(routine);
				}
			}
			foreach (PendingInvoke invoke in sInvokes.ToArray())
			{
				if (invoke.DueFrame <= sFrame && Time.time + TimeEpsilon >= invoke.DueAt)
				{
					sInvokes.Remove(invoke);
					if (invoke.Owner)
					{
						invoke.Owner.CallMessage(invoke.MethodName);
					}
				}
			}
			Input.mouseButtonDown = false;
		}

		internal static void AddRoot(GameObject gameObject)
		{
			sRoots.Add(gameObject);
		}

		internal static void RemoveRoot(GameObject gameObject)
		{
			sRoots.Remove(gameObject);
		}

		internal static void AddComponent(Component component)
		{
			sComponents.Add(component);
		}

		internal static void SoundStarted(string clipName)
		{
			sSoundsStarted.Add(clipName);
		}

		internal static T FindObjectOfType<T>() where T : Object
		{
			foreach (Component component in sComponents)
			{
				if (component is T found && component && component.gameObject.activeInHierarchy)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Brings the behaviours of an object and its children in line with its state: Awake the
		/// first time the object is active in the hierarchy, OnEnable when a behaviour comes on,
		/// OnDisable when it goes off; leaving the hierarchy stops the object's coroutines.
		/// </summary>
		internal static void Refresh(GameObject gameObject)
		{
			foreach (Component component in gameObject.Components.ToArray())
			{
				if (!(component is MonoBehaviour behaviour) || behaviour.mDestroyed)
				{
					continue;
				}
				// Read again for each behaviour: an earlier one's message may have changed it.
				bool active = gameObject.activeInHierarchy && !gameObject.mDestroyed;
				if (active && !behaviour.mAwoken)
				{
					behaviour.mAwoken = true;
					behaviour.CallMessage("Awake");
				}
				if (active && !behaviour.mIsOn)
				{
					behaviour.mIsOn = true;
					behaviour.CallMessage("OnEnable");
				}
				else if (!active && behaviour.mIsOn)
				{
					behaviour.mIsOn = false;
					behaviour.CallMessage("OnDisable");
				}
				if (!active)
				{
					sRoutines.RemoveAll(routine => routine.Owner == behaviour);
				}
			}
			foreach (Transform child in gameObject.transform)
			{
				Refresh(child.gameObject);
			}
		}

		internal static void Destroy(Object obj)
		{
			if (!obj)
			{
				return;
			}
			if (obj is GameObject gameObject)
			{
				foreach (Transform child in gameObject.transform)
				{
					Destroy(child.gameObject);
				}
				gameObject.mDestroyed = true;
				Refresh(gameObject);
				foreach (Component component in gameObject.Components)
				{
					component.mDestroyed = true;
					sComponents.Remove(component);
				}
				sRoots.Remove(gameObject);
			}
			else if (obj is Component component)
			{
				obj.mDestroyed = true;
				if (component is MonoBehaviour behaviour && behaviour.mIsOn)
				{
					behaviour.mIsOn = false;
					behaviour.CallMessage("OnDisable");
				}
				sComponents.Remove(component);
				component.gameObject.Components.Remove(component);
			}
			else
			{
				obj.mDestroyed = true;
			}
		}

		/// <summary>Runs the routine to its first yield at once, as Unity does.</summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var routine = new Routine { Owner = owner, Body = body };
			sRoutines.Add(routine);
			Advance(routine);
			return new Coroutine();
		}

		private static void Advance(Routine routine)
		{
			if (!routine.Body.MoveNext())
			{
				sRoutines.Remove(routine);
				return;
			}
			routine.ResumeFrame = sFrame + 1;
			routine.ResumeAt = (float)sTime;
			if (routine.Body.Current is WaitForSeconds wait)
			{
				routine.ResumeAt = (float)sTime + wait.Seconds;
			}
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
		{
			sInvokes.Add(new PendingInvoke { Owner = owner, MethodName = methodName, DueAt = (float)sTime + delay, DueFrame = sFrame + 1 });
		}
	}
}
