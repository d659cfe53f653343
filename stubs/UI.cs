// Stand-in for the Unity engine's UI and TextMesh Pro (not their code): images, texts, buttons and
// sliders, with the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent
		{
			private readonly List<Action> mListeners = new List<Action>();

			public void AddListener(Action listener)
			{
				mListeners.Add(listener);
			}

			public void Invoke()
			{
				foreach (Action listener in mListeners.ToArray())
				{
					listener();
				}
			}
		}

		/// <summary>
		/// Here interactable is only a stored flag with no press handling. Unity's Button runs
		/// onClick on a click only while it is active and interactable.
		/// </summary>
		public bool interactable { get; set; } = true;

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	/// <summary>The value always stays within [minValue, maxValue].</summary>
	public class Slider : MonoBehaviour
	{
		private float mMinValue;
		private float mMaxValue = 1.0f;
		private float mValue;

		public float minValue
		{
			get { return mMinValue; }
			set { mMinValue = value; this.value = mValue; }
		}

		public float maxValue
		{
			get { return mMaxValue; }
			set { mMaxValue = value; this.value = mValue; }
		}

		public float value
		{
			get { return mValue; }
			set { mValue = Math.Clamp(value, mMinValue, Math.Max(mMinValue, mMaxValue)); }
		}
	}
}

namespace TMPro
{
	public class TextMeshProUGUI : MonoBehaviour
	{
		public string text { get; set; } = "";
		public float fontSize { get; set; } = 36.0f;
		public float characterSpacing { get; set; }
	}
}
