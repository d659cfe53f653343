using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started as the example starts it: the same scene, the same commands, on a fresh data
/// folder.
/// </summary>
public sealed class TestGame : IDisposable
{
	public readonly string DataPath;
	public Shell Shell;

	public TestGame(SystemLanguage language = SystemLanguage.English, string dataPath = null)
	{
		DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "quiz-test-" + Guid.NewGuid().ToString("N"));
		Application.systemLanguage = language;
		Application.persistentDataPath = DataPath;
		Restart();
	}

	/// <summary>Builds the scene anew on the same data folder, as a new start of the program.</summary>
	public void Restart()
	{
		Shell = new Shell(SceneBuilder.Build());
		Shell.Screen();
	}

	public string Run(string command)
	{
		return Shell.Run(command);
	}

	/// <summary>Clicks a button that must take the click.</summary>
	public string Click(string name)
	{
		string screen = Shell.Run("click " + name);
		Assert.DoesNotContain("refused:", screen);
		return screen;
	}

	public string Wait(float seconds)
	{
		return Shell.Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	/// <summary>Closes the privacy policy, taps the title and waits out both fades.</summary>
	public string ToModeSelect()
	{
		Click(Application.systemLanguage == SystemLanguage.Japanese ? "PrivacyCloseJp" : "PrivacyCloseEn");
		Shell.Run("tap");
		return Wait(3.5f);
	}

	/// <summary>The active object of that name, or null.</summary>
	public static GameObject Find(string name)
	{
		foreach (GameObject root in EngineHost.Roots)
		{
			GameObject found = Find(root, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	private static GameObject Find(GameObject go, string name)
	{
		if (!go.activeInHierarchy)
		{
			return null;
		}
		if (go.name == name)
		{
			return go;
		}
		foreach (Transform child in go.transform)
		{
			GameObject found = Find(child.gameObject, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static string Text(string name)
	{
		return Find(name).GetComponent<TextMeshProUGUI>().text;
	}

	/// <summary>The answer slot that holds the right answer, as QuizGUI chose it.</summary>
	public static int CorrectSlot()
	{
		var quiz = UnityEngine.Object.FindObjectOfType<QuizGUI>();
		return (int)typeof(QuizGUI).GetField("mCorrectIndex", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(quiz);
	}

	/// <summary>Clicks the right answer, or a wrong one.</summary>
	public string Answer(bool right)
	{
		int slot = CorrectSlot();
		return Click("Answer" + (right ? slot : (slot + 1) % 4));
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(DataPath))
		{
			Directory.Delete(DataPath, true);
		}
	}
}
