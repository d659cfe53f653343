// Stand-in for the Unity engine (not Unity's code): Resources.Load reads the Resources folder beside
// the program (png, txt, wav); textures, sprites, text assets, audio clips and audio sources.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>The asset at path (no extension) under Resources/, or null when there is none.</summary>
		public static Object Load(string path)
		{
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string assetName = Path.GetFileName(path);
			if (File.Exists(basePath + ".png"))
			{
				byte[] png = File.ReadAllBytes(basePath + ".png");
				// The IHDR chunk holds the width and height, big-endian, at bytes 16 and 20.
				return new Texture2D(ReadBigEndian(png, 16), ReadBigEndian(png, 20)) { name = assetName };
			}
			if (File.Exists(basePath + ".txt"))
			{
				return new TextAsset(File.ReadAllText(basePath + ".txt", Encoding.UTF8)) { name = assetName };
			}
			if (File.Exists(basePath + ".wav"))
			{
				return new AudioClip(File.ReadAllBytes(basePath + ".wav")) { name = assetName };
			}
			return null;
		}

		private static int ReadBigEndian(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			if (texture == null)
			{
				throw new ArgumentNullException(nameof(texture));
			}
			return new Sprite { texture = texture, name = "" };
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public class AudioClip : Object
	{
		/// <summary>Reads the length in seconds from a PCM WAV file: data bytes over bytes a second.</summary>
		internal AudioClip(byte[] wav)
		{
			int byteRate = BitConverter.ToInt32(wav, 28);
			for (int offset = 12; offset + 8 <= wav.Length; offset += 8 + BitConverter.ToInt32(wav, offset + 4))
			{
				if (Encoding.ASCII.GetString(wav, offset, 4) == "data")
				{
					length = (float)BitConverter.ToInt32(wav, offset + 4) / byteRate;
					break;
				}
			}
		}

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		private float mStartTime;
		private bool mPlaying;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1.0f;
		public bool loop { get; set; }

		/// <summary>Plays until the clip's length ends, unless it loops; a null clip plays nothing.</summary>
		public bool isPlaying
		{
			get { return mPlaying && clip != null && (loop || Time.time - mStartTime < clip.length); }
		}

		public void Play()
		{
			mPlaying = clip != null;
			mStartTime = Time.time;
			if (mPlaying)
			{
				EngineHost.SoundStarted(clip.name);
			}
		}

		public void Stop()
		{
			mPlaying = false;
		}

		public void Pause()
		{
			mPlaying = false;
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
