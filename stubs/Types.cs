// Stand-in for the Unity engine (not Unity's code): the value types and static services the game
// calls (vectors, colours, time, input, random numbers, the application and the log).
using System;
using System.IO;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t)
		{
			t = Math.Clamp(t, 0.0f, 1.0f);
			return a + (b - a) * t;
		}
	}

	public static class Random
	{
		private static readonly System.Random sRandom = new System.Random();

		/// <summary>An int in [minInclusive, maxExclusive); min itself when the range is empty.</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			return maxExclusive <= minInclusive ? minInclusive : sRandom.Next(minInclusive, maxExclusive);
		}
	}

	public static class Time
	{
		/// <summary>Seconds since the scene started, at the start of this frame.</summary>
		public static float time { get; internal set; }

		/// <summary>The length of this frame in seconds.</summary>
		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		internal static bool mouseButtonDown;

		public static bool multiTouchEnabled { get; set; } = true;

		/// <summary>True during the one frame after a tap (button 0 only).</summary>
		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseButtonDown;
		}
	}

	public enum SystemLanguage
	{
		English,
		Japanese,
		Unknown
	}

	public static class Application
	{
		private static string sPersistentDataPath = Path.Combine(AppContext.BaseDirectory, "SaveData");

		/// <summary>The device language, read from LANG (ja... is Japanese, else English); settable.</summary>
		public static SystemLanguage systemLanguage { get; set; } =
			(Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja", StringComparison.OrdinalIgnoreCase)
				? SystemLanguage.Japanese : SystemLanguage.English;

		/// <summary>The folder that keeps the save data; it always exists, as on a device.</summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(sPersistentDataPath);
				return sPersistentDataPath;
			}
			set { sPersistentDataPath = value; }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public sealed class Coroutine
	{
	}
}
