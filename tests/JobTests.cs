/*
 * One test for each job in JOBS.md, driven through the example's scene as a user drives it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit builds a new instance for every test, so each one gets its own settings folder and console
/// capture from GameTest's constructor; Start may be called again within a test to relaunch on the
/// settings saved so far.
/// </summary>
public class JobTests : GameTest
{
	[Fact]
	public void StartHoldsTheSplashThenSlidesTheMenuIn()
	{
		// The splash hold is measured in wall-clock time: Start must not return until at least
		// 2000 ms have passed, before any typed wait.
		Stopwatch clock = Stopwatch.StartNew();
		Start(splash: true);
		Assert.True(clock.ElapsedMilliseconds >= 2000);
		string printed = Printed();
		// Volumes print with two decimals from AudioSource.Speak, so the music at a quarter volume
		// appears as 0.25.
		Assert.Contains("sound: backgroundMusic at volume 0.25", printed);
		Assert.Contains("Analytics session started.", printed);
		Assert.Contains("Facebook set up.", printed);
		// After 0.28 s the slides are midway: the logo has not yet reached its final 80, and the
		// background's alpha is neither 0 nor 1.
		Do("wait 0.28");
		Assert.InRange(Y("Logo"), 81, 439);
		Assert.InRange(Alpha("MenuBackground"), 0.01f, 0.99f);
		Do("wait 0.4");
		// By 0.68 s in total every slide has finished; the exact float comparison needs each value
		// to land exactly on its end.
		Assert.Equal(new[] { 80f, -120f, 35f, 1f }, new[] { Y("Logo"), Y("PlayButton"), Y("AudioToggle"), Alpha("MenuBackground") });
	}

	[Fact]
	public void FirstPlayShowsTheHintThatClosesByItselfOrByItsButton()
	{
		Start();
		// A play started 1 s after launch shows the hint and holds back the Spawner; the hint
		// closes by itself some time after 1.9 s and before 2.7 s.
		Do("wait 1", "click PlayButton");
		Assert.NotNull(GameObject.Find("HelpImage"));
		Assert.Null(GameObject.Find("Spawner"));
		Do("wait 1.9");
		Assert.Null(GameObject.Find("Spawner"));
		Do("wait 0.8");
		Assert.NotNull(GameObject.Find("Spawner"));
		Assert.Null(GameObject.Find("HelpImage"));
		Assert.Equal("0", Sprite("ScoreDigit"));

		// Relaunch on the same settings: clicking HelpButton right after PlayButton closes the
		// hint, and 0.6 s later a Spawner and a cloned Cat exist.
		Start();
		Do("click PlayButton", "click HelpButton", "wait 0.6");
		Assert.NotNull(GameObject.Find("Spawner"));
		Assert.NotNull(GameObject.Find("Cat(Clone)"));
	}

	[Fact]
	public void AimShowsTheArrowAndAReleaseFlingsTheCat()
	{
		Play();
		GameObject arrow = GameObject.Find("Spawner").transform.Find("Arrow").gameObject;
		// A drag from (300, 500) to (280, 480), 20 px on each axis, leaves the arrow hidden; the
		// drag to (140, 161), the same point Land uses, shows it yellow, and (400, 600) turns it
		// red.
		Do("down 300 500", "move 280 480");
		Assert.False(arrow.activeSelf);
		Do("move 140 161");
		Assert.True(arrow.activeSelf);
		Material material = arrow.GetComponent<MeshRenderer>().sharedMaterial;
		Assert.Equal(new Color(1, 1, 0, 1), material.GetColor("_Color"));
		Do("move 400 600");
		Assert.Equal(new Color(1, 0, 0, 1), material.GetColor("_Color"));
		// Printed empties the buffer, so the next check sees only what the release prints.
		Printed();
		Do("move 140 161", "up 140 161");
		// Both sounds must come in this order; the \r is dropped because WriteLine ends lines with
		// Environment.NewLine, which carries it on Windows.
		Assert.Equal("sound: catLunched at volume 1.00\nsound: meeow at volume 0.90\n", Printed().Replace("\r", ""));
		Assert.False(arrow.activeSelf);
	}

	[Fact]
	public void CatsLandingOnTheTowerScoreAndStick()
	{
		Play();
		Land();
		Land();
		// Two landings score 2, shown as one digit sprite per place value.
		Assert.Equal(new[] { "0", "0", "0", "2" }, new[] { "ScoreThousands", "ScoreHundreds", "ScoreTens", "ScoreDigit" }.Select(Sprite));
		GameObject[] cats = GameObject.FindGameObjectsWithTag("Cat");
		// Of the three Cat-tagged objects exactly one holds the Tower and exactly one is its
		// child; the child has no Rigidbody2D, so Physics2D.Attach puts its collider on the
		// tower's body as the nearest ancestor with one.
		Assert.Equal(3, cats.Length);
		GameObject tower = cats.Single(c => c.GetComponent<Tower>() != null);
		GameObject stuck = cats.Single(c => c.transform.parent == tower.transform);
		Assert.Null(stuck.GetComponent<Rigidbody2D>());
		// Compared to three decimals; Physics2D.Sync gives the body this mass and scales its
		// inertia to match.
		Assert.Equal(6f, tower.GetComponent<Rigidbody2D>().mass, 3);
		Assert.All(cats, c => Assert.Same(c.transform.Find("Sprite").GetComponent<SpriteRenderer>(), c.GetComponent<CatScript>().SpriteRenderer));
	}

	[Fact]
	public void TheCameraRisesOnceTheTopCatIsMaxDistanceAboveThePlatform()
	{
		Play();
		Transform camera = Camera.main.transform;
		// A top cat at 1.4 leaves the camera at 0, while 1.5 raises it to 2 and the platform to
		// 1.5, so the trigger lies between these two heights.
		CatScript.HighestCatPosition = new Vector3(0, 1.4f, 0);
		Podest.Instance.IncreaseCounter();
		Do("wait 3");
		Assert.Equal(0f, camera.position.y, 3);
		CatScript.HighestCatPosition = new Vector3(0, 1.5f, 0);
		Podest.Instance.IncreaseCounter();
		Do("wait 5");
		Assert.Equal(2f, camera.position.y, 1);
		Assert.Equal(1.5f, GameObject.Find("Platform").transform.position.y, 1);
		Assert.Contains("sound: platformMovesUp at volume 1.00", Printed());
		// Six more rises with the top cat at 40; afterwards exactly two background tile clones
		// remain, at 10 and 20, in the order FindObjectsOfType returns them.
		for (int i = 0; i < 6; i++)
		{
			CatScript.HighestCatPosition = new Vector3(0, 40, 0);
			Podest.Instance.IncreaseCounter();
			Do("wait 2");
		}
		float[] tiles = Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.gameObject.name == "BackgroundTile(Clone)").Select(r => r.transform.position.y).ToArray();
		Assert.Equal(new[] { 10f, 20f }, tiles);
	}

	[Fact]
	public void LosingFlingsTheCatsAndShowsScoreAndSavedHighscore()
	{
		Play();
		Land();
		Throw(200, 300, 1.5f);
		// Printing here empties the buffer, so the NewHighscore check further down sees only what
		// follows the ground landing.
		Assert.Contains("sound: catLandedGround at volume 1.00", Printed());
		Do("wait 0.2");
		// 0.2 s after the ground landing every remaining cat's mass is exactly 7, and 4 s later
		// none are left.
		Assert.True(GameObject.FindGameObjectsWithTag("Cat").All(c => c.GetComponent<Rigidbody2D>().mass == 7));
		Do("wait 4");
		Assert.Empty(GameObject.FindGameObjectsWithTag("Cat"));
		// The score of 1 from the single landing shows as the current score and, since a fresh
		// settings folder has no highscore yet, as the highscore too; Assert.Same ties each to the
		// large or the small digit sprites.
		Assert.Equal(new[] { "0", "0", "0", "1", "0", "0", "0", "1" },
			new[] { "CurrentThousands", "CurrentHundreds", "CurrentTens", "CurrentDigit", "HighThousands", "HighHundreds", "HighTens", "HighDigit" }.Select(Sprite));
		Assert.Same(ScoreManager.Instance.LargeNumberSpriteArray[1], GameObject.Find("CurrentDigit").GetComponent<Image>().sprite);
		Assert.Same(ScoreManager.Instance.SmallNumberSpriteArray[1], GameObject.Find("HighDigit").GetComponent<Image>().sprite);
		Assert.Equal(new[] { 90f, 0f, 0f }, new[] { Y("CurrentDigit"), Y("HighDigit"), Y("Cup") });
		Assert.Contains("sound: NewHighscore at volume 1.00", Printed());
		// Relaunching reads the highscore back from the settings file in this test's folder.
		Start();
		Assert.Equal(1, ScoreManager.Instance.Highscore);
	}

	[Fact]
	public void ATowerStackedOffCentreWobblesThenFalls()
	{
		Play();
		Land();
		Tower tower = GameObject.FindGameObjectsWithTag("Cat").Select(c => c.GetComponent<Tower>()).Single(t => t != null);
		Printed();
		// Throwing at x 100 instead of Land's 140 puts the second cat off centre; exactly one
		// wobble line must print, before the crash line, and since IndexOf gives -1 for a missing
		// line, a missing crash fails the check.
		Throw(100, 161, 2);
		string printed = Printed();
		Assert.Equal(1, Count(printed, "sound: towerWobbles at volume 1.00"));
		Assert.True(printed.IndexOf("towerWobbles") < printed.IndexOf("towerCrashes"));
		Assert.True(tower.IsFallen);
	}

	[Fact]
	public void PlayAgainFadesTheGameOverScreenAndShowsAnAd()
	{
		Play();
		// No fullscreen ad on the first play; after a miss and a replay, the ad prints once the
		// PlayButton's fade, midway at 0.3 s, has run on to 0.7 s.
		Assert.DoesNotContain("Fullscreen ad", Printed());
		Miss();
		Assert.Contains("sound: NewScore at volume 1.00", Printed());
		Do("click PlayButton", "wait 0.3");
		Assert.InRange(Alpha("PlayButton"), 0.01f, 0.99f);
		Do("wait 0.4");
		Assert.Contains("Fullscreen ad shown: HighscoreScreen", Printed());
		Assert.NotNull(GameObject.Find("Spawner"));
		// The new round starts at score 0 with the PlayButton moved off to -360.
		Assert.Equal(0, ScoreManager.Instance.Score);
		Assert.Equal(-360f, Y("PlayButton"));
	}

	[Fact]
	public void TheAudioToggleSilencesEverythingAndIsSaved()
	{
		Play();
		// Toggle.Click flips isOn, and the setter calls listeners only on a change; while it is
		// on, no sound line prints, during play or after a relaunch.
		Do("click AudioToggle");
		Printed();
		Land();
		Assert.DoesNotContain("sound:", Printed());
		Start();
		// The on state survives a relaunch through the saved settings; a second click brings the
		// music back at once and again at the next launch.
		Assert.True(GameObject.Find("AudioToggle").GetComponent<Toggle>().isOn);
		Do("click PlayButton", "wait 3");
		Assert.DoesNotContain("sound:", Printed());
		Do("click AudioToggle");
		Assert.Contains("sound: backgroundMusic at volume 0.25", Printed());
		Start();
		Assert.Contains("sound: backgroundMusic at volume 0.25", Printed());
	}

	[Fact]
	public void ShareOpensTheDialogAndFocusPutsTheButtonBackOrAway()
	{
		Play();
		Land();
		Miss();
		// After a landing and a miss the share button sits at 35; its click prints the four dialog
		// fields in FacebookCombo's fixed order.
		Assert.Equal(35f, Y("FacebookButton"));
		Do("click FacebookButton");
		Assert.Contains("Share dialog: Cat-A-Pult | New Score | New Score: 1 Try to beat me | http://goo.gl/38oMCm", Printed());
		// Setting Application.internetReachability fixes the answer over the machine's network
		// state, so each focus sees offline, then online, and moves the button to -205 and back.
		Application.internetReachability = NetworkReachability.NotReachable;
		Do("focus");
		Assert.Equal(-205f, Y("FacebookButton"));
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Do("focus");
		Assert.Equal(35f, Y("FacebookButton"));
	}

	[Fact]
	public void TheBackKeySendsTheAppToTheBackground()
	{
		Start();
		Printed();
		// One back press on the menu prints the background line twice, and still once with
		// BlockInputs set.
		Do("back");
		Assert.Equal(2, Count(Printed(), "The app went to the background."));
		InputManager.Instance.BlockInputs = true;
		Do("back");
		Assert.Equal(1, Count(Printed(), "The app went to the background."));
	}

	[Fact]
	public void TranslationsAnswerInTheSystemLanguage()
	{
		// The file goes into StreamingAssets beside the test build; it repeats de-DE within one
		// id, repeats the id play itself, and gives quit no German text.
		Directory.CreateDirectory(Application.streamingAssetsPath);
		File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "jobs.xml"),
			"<db><string id='play'><text lang='en-US'>Play</text><text lang='de-DE'>Spielen</text><text lang='de-DE'>Los</text></string>"
			+ "<string id='quit'><text lang='en-US'>Quit</text></string><string id='play'><text lang='de-DE'>Zweite</text></string></db>");
		CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
		try
		{
			// Under de-DE the first German text, Spielen, wins over both later ones with a
			// warning; quit falls back to its en-US text with a notice, and an unknown id gives
			// null.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
			var german = new StringDatabase();
			german.Init("jobs.xml");
			Assert.Contains("There's already an entry for de-DE", Printed());
			Assert.Equal(new[] { "Spielen", "Quit" }, new[] { german.GetString("play"), german.GetString("quit") });
			Assert.Contains("There is no entry for quit in de-DE", Printed());
			Assert.Null(german.GetString("missing"));
			// An en-GB culture is answered with the en-US text.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
			var english = new StringDatabase();
			english.Init("jobs.xml");
			Assert.Equal("Play", english.GetString("play"));
		}
		finally
		{
			// The thread's UI culture is put back even when an assertion fails, since later tests
			// share it.
			Thread.CurrentThread.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void XmlPathsWalkNodesAndLists()
	{
		var root = new XMLNode();
		var items = new XMLNodeList();
		var first = new XMLNode { ["name"] = "first" };
		var second = new XMLNode { ["name"] = "second" };
		items.Push(first);
		items.Push(second);
		root["item"] = items;
		root["title"] = "cats";
		// Paths split on '>' with numbers indexing lists, so item>1>name reaches the second node;
		// going past the string title returns that string and prints a truncation notice.
		Assert.Equal("second", root.GetValue("item>1>name"));
		Assert.Same(first, root.GetNode("item>0"));
		Assert.Same(items, root.GetNodeList("item"));
		Assert.Equal("cats", root.GetValue("title>0>name"));
		Assert.Contains("xml path search truncated. Wanted: title>0>name got: >title", Printed());
		// Pop takes the last pushed node, leaving one.
		Assert.Same(second, items.Pop());
		Assert.Single(items);
	}

	[Fact]
	public void MeshesCarryShapesColoursAndTheArrowTip()
	{
		var builder = new Meshbuilder();
		var red = new Color(1, 0, 0, 1);
		var blue = new Color(0, 0, 1, 1);
		// Each Add call returns the index of its first new vertex: the triangle takes 0 to 2, so
		// the rect starts at 3 and adds four more, seven in all, each with a colour and a uv.
		Assert.Equal(0, builder.AddTriangle(0, 1, -1, 0, 1, 0, red));
		Assert.Equal(3, builder.AddRect(0, 0, 1, 0, 0, 1, 1, 1, blue));
		Mesh mesh = builder.GetMesh();
		Assert.Equal(new[] { red, red, red, blue, blue, blue, blue }, mesh.colors);
		Assert.Equal(new[] { 0, 1, 2, 5, 4, 3, 6, 5, 4 }, mesh.triangles);
		Assert.Equal(7, mesh.uv.Length);
		// SetVertex then ApplyVertex change the mesh that GetMesh already returned.
		builder.SetVertex(new Vector3(5, 5, 0), 1);
		builder.ApplyVertex();
		Assert.Equal(new Vector3(5, 5, 0), mesh.vertices[1]);

		Play();
		AimingArrow arrow = GameObject.Find("Spawner").transform.Find("Arrow").GetComponent<AimingArrow>();
		Mesh arrowMesh = arrow.GetComponent<MeshFilter>().sharedMesh;
		// With Length 2 the tip lies at y 2.4 and vertex 1 at (-0.1, 0.4); SetValid(false) gives
		// the same red as an invalid aim.
		arrow.Length = 2;
		arrow.UpdateGeometry();
		Assert.Equal(new Vector3(0, 2.4f, 0), arrowMesh.vertices[0]);
		Assert.Equal(new Vector3(-0.1f, 0.4f, 0), arrowMesh.vertices[1]);
		arrow.SetValid(false);
		Assert.Equal(new Color(1, 0, 0, 1), arrow.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Color"));
	}
}
