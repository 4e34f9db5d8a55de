// Stand-in for the device's share sheet: prints what is shared.
using System;

public static class NativeShare
{
	/// <summary>
	/// Only prints the text; no share sheet is shown.
	/// </summary>
	public static void Share(string _text) { Console.WriteLine("Share: " + _text); }
}
