// The host's part: runs frames, turns typed commands into taps and clicks, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Shell
{
	/// <summary>Seconds a frame lasts.</summary>
	public const float FrameTime = 0.05f;

	private readonly Scene mScene;

	public Shell(Scene scene)
	{
		mScene = scene;
		EngineHost.Step(FrameTime);
	}

	/// <summary>Runs one command (tap, click NAME, wait SECONDS, show) and returns what it printed.</summary>
	public string Run(string command)
	{
		string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		string argument = words.Length > 1 ? words[1].Trim() : "";
		var output = new StringBuilder();
		switch (verb)
		{
			case "tap":
				EngineHost.Tap();
				EngineHost.Step(FrameTime);
				break;
			case "click":
				string refusal = Refusal(argument);
				if (refusal != null)
				{
					output.AppendLine("refused: " + argument + " " + refusal);
					return output.ToString();
				}
				mScene.Buttons[argument].onClick.Invoke();
				EngineHost.Step(FrameTime);
				break;
			case "wait":
				float seconds = float.Parse(argument, CultureInfo.InvariantCulture);
				for (int frame = (int)Math.Round(seconds / FrameTime); frame > 0; frame--)
				{
					EngineHost.Step(FrameTime);
				}
				break;
			case "show":
				break;
			default:
				return "commands: tap, click NAME, wait SECONDS, show, quit\n";
		}
		return output.Append(Screen()).ToString();
	}

	/// <summary>Why a click would not reach the button, or null when it would.</summary>
	public string Refusal(string name)
	{
		if (!mScene.Buttons.TryGetValue(name, out Button button))
		{
			return "(no such button)";
		}
		if (!button.gameObject.activeInHierarchy)
		{
			return "(inactive)";
		}
		if (!button.interactable)
		{
			return "(not interactable)";
		}
		foreach (Transform child in button.transform)
		{
			if (child.gameObject.activeSelf && mScene.Locks.Contains(child.gameObject))
			{
				return "(covered by " + child.gameObject.name + ")";
			}
		}
		// A blocker drawn after the button covers it, unless the button is drawn on that panel.
		bool after = false;
		foreach (GameObject go in DrawOrder())
		{
			if (go == button.gameObject)
			{
				after = true;
			}
			else if (after && mScene.Blockers.Contains(go) && !IsAncestor(go, button.gameObject))
			{
				return "(covered by " + go.name + ")";
			}
		}
		return null;
	}

	/// <summary>The active texts, buttons, images, sliders, and the sounds started since the last print.</summary>
	public string Screen()
	{
		var screen = new StringBuilder();
		foreach (GameObject go in DrawOrder())
		{
			foreach (Component component in go.GetComponents<Component>())
			{
				string line = Describe(component);
				if (line != null)
				{
					screen.AppendLine(line);
				}
			}
		}
		List<string> sounds = EngineHost.TakeStartedSounds();
		if (sounds.Count > 0)
		{
			screen.AppendLine("sounds: " + string.Join(", ", sounds));
		}
		return screen.ToString();
	}

	private string Describe(Component component)
	{
		switch (component)
		{
			case TextMeshProUGUI text:
				return "  text   " + text.name + ": " + text.text;
			case Text text:
				return "  text   " + text.name + ": " + text.text;
			case Button button:
				string refusal = Refusal(button.name);
				return "  button " + button.name + (refusal == null ? "" : " " + refusal);
			case Image image:
				return "  image  " + image.name + ": " + SpriteName(image.sprite);
			case SpriteRenderer renderer:
				return "  sprite " + renderer.name + ": " + SpriteName(renderer.sprite);
			case Slider slider:
				return "  slider " + slider.name + ": " + slider.value.ToString("0.#", CultureInfo.InvariantCulture) + "/" + slider.maxValue.ToString("0.#", CultureInfo.InvariantCulture);
		}
		return null;
	}

	private static string SpriteName(Sprite sprite)
	{
		return sprite == null ? "-" : sprite.texture.name;
	}

	/// <summary>Active objects, parents before children, in creation order: the drawing order.</summary>
	private static IEnumerable<GameObject> DrawOrder()
	{
		var stack = new Stack<GameObject>();
		for (int i = EngineHost.Roots.Count - 1; i >= 0; i--)
		{
			stack.Push(EngineHost.Roots[i]);
		}
		while (stack.Count > 0)
		{
			GameObject go = stack.Pop();
			if (!go.activeSelf)
			{
				continue;
			}
			yield return go;
			for (int i = go.transform.childCount - 1; i >= 0; i--)
			{
				stack.Push(go.transform.GetChild(i).gameObject);
			}
		}
	}

	private static bool IsAncestor(GameObject ancestor, GameObject go)
	{
		for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
		{
			if (parent.gameObject == ancestor)
			{
				return true;
			}
		}
		return false;
	}
}
