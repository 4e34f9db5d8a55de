// Stand-in for the Fabric Answers plug-in (Fabric.Answers), an analytics service: events are printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fabric.Answers
{
	public class Answers
	{
		public static void LogContentView(string _contentName, string _contentType, string _contentId, Dictionary<string, object> _customAttributes)
		{
			var attributes = _customAttributes == null ? "" : string.Join(", ", _customAttributes.Select(kv => kv.Key + "=" + kv.Value));
			// Prints to the console instead of sending the event to Answers.
			Console.WriteLine("Answers content view: " + _contentName + ", " + _contentType + ", " + _contentId + " {" + attributes + "}");
		}
	}
}
