/*
 * Stand-in for the Unity engine's services: audio (the console stands for the speaker), resources
 * read from Resources/ beside the program, saved settings, the application's paths and system
 * state, web reads, the Android Java bridge and the platform's sign-in (Social), which never signs in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds, from the WAV header: data bytes over bytes per second.</summary>
		public float length;

		internal static AudioClip FromWav(string name, byte[] wav)
		{
			int byteRate = 0, dataSize = 0;
			for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
			{
				string chunk = System.Text.Encoding.ASCII.GetString(wav, i, 4);
				if (chunk == "fmt ")
					byteRate = BitConverter.ToInt32(wav, i + 16);
				else if (chunk == "data")
					dataSize = BitConverter.ToInt32(wav, i + 4);
			}
			return new AudioClip { name = name, length = byteRate > 0 ? (float)dataSize / byteRate : 0 };
		}
	}

	public class AudioSource : Behaviour
	{
		private static readonly List<AudioSource> s_started = new List<AudioSource>();
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool mute;
		private bool _playing;
		private float _end;

		public bool isPlaying { get { return _playing && !_destroyed && (loop || Time.time < _end); } }

		public void Play()
		{
			_playing = true;
			_end = Time.time + clip.length;
			s_started.Add(this);
		}

		public void Stop()
		{
			_playing = false;
		}

		/// <summary>At the end of the frame, a line for each source started in it that still sounds.</summary>
		internal static void Speak()
		{
			foreach (AudioSource source in s_started)
				if (source.isPlaying && !source.mute)
					Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sound: {0} at volume {1:0.00}", source.clip.name, source.volume));
			s_started.Clear();
		}
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			return (T)Read(Path.Combine(AppContext.BaseDirectory, "Resources", path + Extension<T>()));
		}

		/// <summary>Every asset of type T in the folder, ordered by file name.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (!Directory.Exists(folder))
				return new T[0];
			return Directory.GetFiles(folder, "*" + Extension<T>()).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).Select(f => (T)Read(f)).ToArray();
		}

		private static string Extension<T>()
		{
			return typeof(T) == typeof(AudioClip) ? ".wav" : ".png";
		}

		private static Object Read(string file)
		{
			if (!File.Exists(file))
				return null;
			string name = Path.GetFileNameWithoutExtension(file);
			return file.EndsWith(".wav") ? AudioClip.FromWav(name, File.ReadAllBytes(file)) : new Sprite(name);
		}
	}

	/// <summary>Settings kept as key=value lines in a file under the persistent data path.</summary>
	public static class PlayerPrefs
	{
		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, int> Read()
		{
			if (!File.Exists(FilePath))
				return new Dictionary<string, int>();
			return File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
		}

		public static bool HasKey(string key) { return Read().ContainsKey(key); }
		public static int GetInt(string key) { return Read().TryGetValue(key, out int value) ? value : 0; }

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public enum SystemLanguage
	{
		English,
		German
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		private static NetworkReachability? s_reachability;

		public static int targetFrameRate;

		private static string s_persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Program");

		/// <summary>The program's folder under the user's application data, made on first use; a host may point it elsewhere.</summary>
		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(s_persistentDataPath).FullName; }
			set { s_persistentDataPath = value; }
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? SystemLanguage.German : SystemLanguage.English; }
		}

		/// <summary>Whether the machine has a network up, unless the host has fixed it.</summary>
		public static NetworkReachability internetReachability
		{
			get { return s_reachability ?? (NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable); }
			set { s_reachability = value; }
		}
	}

	public class WWW
	{
		public WWW(string url)
		{
			var uri = new Uri(url);
			text = uri.IsFile ? File.ReadAllText(uri.LocalPath) : new HttpClient().GetStringAsync(uri).Result;
		}

		public bool isDone { get { return text != null; } }
		public string text { get; private set; }
	}

	/// <summary>The device's Java bridge: only the activity's moveTaskToBack answers.</summary>
	public class AndroidJavaObject
	{
		protected readonly string _className;

		public AndroidJavaObject(string className)
		{
			_className = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			if (_className != "android.app.Activity" || methodName != "moveTaskToBack")
				throw new NotSupportedException(_className + "." + methodName);
			Console.WriteLine("The app went to the background.");
			return (T)(object)true;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			if (_className != "com.unity3d.player.UnityPlayer" || fieldName != "currentActivity")
				throw new NotSupportedException(_className + "." + fieldName);
			return (T)(object)new AndroidJavaObject("android.app.Activity");
		}
	}

	public class LocalUser
	{
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { callback(false); }
	}

	/// <summary>The platform's sign-in: it never signs in and reports nothing.</summary>
	public static class Social
	{
		public static LocalUser localUser { get; } = new LocalUser();
		public static void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
	}
}
