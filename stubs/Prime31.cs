/*
 * Stand-in for the Prime31 plug-ins: Flurry analytics, the Facebook share dialog and their log
 * helper. Nothing reaches a service; each call prints what it would do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		/// <summary>
		/// Both arguments are ignored and no session opens, unlike the real plug-in, which starts a
		/// Flurry session with the given key.
		/// </summary>
		public static void startSession(string apiKey, bool enableCrashReporting)
		{
			Console.WriteLine("Analytics session started.");
		}
	}

	public static class FacebookCombo
	{
		public static void init()
		{
			Console.WriteLine("Facebook set up.");
		}

		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
			Console.WriteLine("Share dialog: " + string.Join(" | ", new[] { "name", "caption", "description", "link" }.Select(k => parameters[k])));
		}
	}

	public static class FacebookManager
	{
#pragma warning disable 67 // raised by graph requests, which the stand-in never makes
		public static event Action<object> graphRequestCompletedEvent;
#pragma warning restore 67
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Console.WriteLine(Describe(obj));
		}

		private static string Describe(object obj)
		{
			if (obj is IDictionary dictionary)
				return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(k => k + ": " + Describe(dictionary[k]))) + "}";
			if (obj is IList list)
				return "[" + string.Join(", ", list.Cast<object>().Select(Describe)) + "]";
			return obj == null ? "null" : obj.ToString();
		}
	}
}
