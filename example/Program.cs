// Starts the game the way Unity would: options --lang ja|en and --data DIR, then typed commands.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--lang":
					Application.systemLanguage = args[i + 1] == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;
					break;
				case "--data":
					Application.persistentDataPath = Path.GetFullPath(args[i + 1]);
					break;
				default:
					Console.Error.WriteLine("usage: [--lang ja|en] [--data DIR]");
					return 2;
			}
		}

		var shell = new Shell(SceneBuilder.Build());
		Console.Write(shell.Screen());
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			if (line.Trim().Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			try
			{
				Console.Write(shell.Run(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e);
			}
		}
		return 0;
	}
}
