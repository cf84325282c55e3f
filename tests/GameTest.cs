/*
 * Starts the example's scene for a test with its own saved settings, captures what the game
 * prints, and drives it with the example's typed commands.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	private readonly TextWriter _console = Console.Out;
	protected readonly StringWriter Output = new StringWriter();

	protected GameTest()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Console.SetOut(Output);
	}

	/// <summary>A new start of the game, as a user starts it, on the saved settings so far.</summary>
	protected void Start(bool splash = false)
	{
		CatScript.ResetPodiumCount();
		CatScript.IsLost = false;
		CatScript.HighestCatPosition = Vector3.zero;
		Scene.Build(splash);
		Host.Frame();
	}

	/// <summary>Starts and plays until the game runs: the hint closed with its button.</summary>
	protected void Play()
	{
		Start();
		Do("click PlayButton", "click HelpButton", "wait 1");
	}

	protected void Do(params string[] commands)
	{
		foreach (string command in commands)
			Scene.Command(command);
	}

	/// <summary>A drag from (300, 500) released at x, y.</summary>
	protected void Throw(float x, float y, float wait = 2)
	{
		Do("down 300 500", string.Format("up {0} {1}", x, y), "wait " + wait);
	}

	protected void Land() { Throw(140, 161); }
	protected void Miss() { Throw(200, 300, 5); }

	protected string Printed() { string text = Output.ToString(); Output.GetStringBuilder().Clear(); return text; }
	protected int Count(string text, string line) { return text.Split('\n').Count(l => l.TrimEnd() == line); }
	protected static float Y(string name) { return GameObject.Find(name).GetComponent<RectTransform>().anchoredPosition3D.y; }
	protected static float Alpha(string name) { return GameObject.Find(name).GetComponent<Image>().color.a; }
	protected static string Sprite(string name) { return GameObject.Find(name).GetComponent<Image>().sprite.name; }

	public void Dispose()
	{
		Console.SetOut(_console);
		if (Directory.Exists(Application.persistentDataPath))
			Directory.Delete(Application.persistentDataPath, true);
	}
}
