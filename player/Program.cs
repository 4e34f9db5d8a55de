using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does what the Unity player does. Creates the first scene's root object (RootContext),
/// then runs frames and passes the typed commands on, one a line, until quit or the end of input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Host.Reset();
		new GameObject("Root").AddComponent<RootContext>();

		string line;
		while ((line = Console.ReadLine()) != null && Execute(line) && !Host.QuitRequested)
		{
		}
		Host.Quit();
	}

	/// <summary>
	/// Runs one command; false when the command is quit.
	/// </summary>
	public static bool Execute(string _line)
	{
		string[] words = _line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		string arg = words.Length > 1 ? words[1].Trim() : null;
		switch (words[0])
		{
		case "wait":
			Host.Wait(Number(arg, 1f));
			break;
		case "tap":
			for (int i = (int)Number(arg, 1f); i > 0 && !Host.QuitRequested; i--)
			{
				WaitForTapOn();
				Host.Tap();
			}
			break;
		case "click":
			if (!Host.Click(arg))
			{
				Console.WriteLine("nothing to click at " + arg);
			}
			break;
		case "key":
			KeyCode key;
			if (Enum.TryParse(arg, true, out key))
			{
				Host.Key(key);
			}
			else
			{
				Console.WriteLine("unknown key " + arg);
			}
			break;
		case "drag":
			string[] d = (arg ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
			Host.Drag(d.Length > 0 ? Number(d[0], 0f) : 0f, d.Length > 1 ? Number(d[1], 0f) : 0f);
			break;
		case "pinch":
			Host.Pinch(Number(arg, 0f));
			break;
		case "show":
			Console.Write(Host.Show(arg));
			break;
		case "pause":
			Host.Pause(true);
			break;
		case "resume":
			Host.Pause(false);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("commands: wait S | tap [N] | click PATH | key NAME | drag DX DY | pinch D | show [PATH] | pause | resume | quit");
			break;
		}
		return true;
	}

	/// <summary>
	/// As a player does, waits (at most a second) while the city takes no taps, e.g. during a building's completion show.
	/// </summary>
	private static void WaitForTapOn()
	{
		for (int i = 0; i < 30 && GamePlayContext.Instance != null && !GamePlayContext.Instance.view.IsTapOn(); i++)
		{
			Host.Frame();
		}
	}

	private static float Number(string _text, float _default)
	{
		float value;
		return float.TryParse(_text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : _default;
	}
}
