/*
 * The rules the jobs rest on: which drags throw, what ends a game, the tower's limits, the score's
 * cap, and the mesh builder's indices and saved buffer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives a running game through the shared GameTest helpers (Play, Throw, Do, Land) and checks the
/// printed log, scene objects, component state and PlayerPrefs against the game's rules. Each test
/// usually calls Printed() once without using the result, so that later assertions see only the
/// output produced after that point. The last test builds a Meshbuilder directly and needs no
/// running game.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void OnlyForwardDragsLongEnoughThrowAndTheStrongestAreCapped()
	{
		Play();
		Printed();
		// The first three drags are expected to produce no "catLunched".
		Throw(400, 600, 1);
		Throw(140, 600, 1);
		Throw(260, 460, 1);
		Assert.DoesNotContain("catLunched", Printed());
		// A short drag over a small interval then throws, and its volume shows the cap.
		Throw(10, 10, 0.1f);
		Assert.Contains("sound: meeow at volume 1.04", Printed());
	}

	[Fact]
	public void TouchingTheBorderCancelsTheDragUntilTheNextPress()
	{
		Play();
		Printed();
		// The move to x 2 touches the border, so the release at 140,161 must not throw.
		Do("down 300 500", "move 2 400", "move 140 161", "up 140 161", "wait 1");
		Assert.DoesNotContain("catLunched", Printed());
		Land();
		Assert.Contains("catLanded", Printed());
	}

	[Fact]
	public void AnUntouchedCatHopsEveryIdleJumpTimerButNotWhileAiming()
	{
		Play();
		Printed();
		Do("wait 7.4");
		Assert.DoesNotContain("meeow", Printed());
		Do("wait 0.3");
		// Exactly one hop sound appears between 7.4 and 7.7 seconds of idling.
		Assert.Equal("sound: meeow at volume 0.80\n", Printed().Replace("\r", ""));
		// Holding a press for 9 seconds suppresses the idle hop.
		Do("wait 1", "down 300 500", "wait 9");
		Assert.DoesNotContain("meeow", Printed());
	}

	[Fact]
	public void ALaterCatOnThePodiumEndsTheGame()
	{
		Play();
		Land();
		Printed();
		Throw(175, 161);
		string printed = Printed();
		Assert.DoesNotContain("catLanded", printed);
		Assert.Contains("towerCrashes", printed);
	}

	[Fact]
	public void AFlyingCatPastXFiveEndsTheGame()
	{
		Play();
		Printed();
		Throw(10, 100, 2);
		string printed = Printed();
		Assert.DoesNotContain("catLandedGround", printed);
		Assert.Contains("towerCrashes", printed);
		Do("wait 1");
		Assert.Null(GameObject.Find("Spawner"));
	}

	[Fact]
	public void TheTowerWobblesPastTenDegreesAndFallsPastFortyFiveOnBothSides()
	{
		Play();
		// Angles 351 to 314 are the mirrored negative leans, so both thresholds are tested on each
		// side.
		foreach ((float angle, bool wobbles, bool falls) in new[] { (9f, false, false), (11f, true, false), (44f, true, false), (46f, false, true),
			(351f, false, false), (349f, true, false), (316f, true, false), (314f, false, true) })
		{
			var go = new GameObject("Leaning");
			go.transform.rotation = Quaternion.Euler(0, 0, angle);
			Tower tower = go.AddComponent<Tower>();
			Printed();
			Do("wait 1.1");
			Assert.Equal(wobbles ? 3 : 0, Count(Printed(), "sound: towerWobbles at volume 1.00"));
			Assert.Equal(falls, tower.IsFallen);
			Object.Destroy(go);
		}
	}

	[Fact]
	public void TheScoreStopsAt9999AndOnlyAHigherScoreIsANewHighscore()
	{
		Play();
		// Five more increases than the cap, so the score must stop at 9999 rather than grow.
		for (int i = 0; i < 10005; i++)
			ScoreManager.Instance.IncreaseScore();
		Assert.Equal(9999, ScoreManager.Instance.Score);
		Assert.Equal("9", Sprite("ScoreDigit"));
		Assert.True(ScoreManager.Instance.NewHighscoreReached());
		// The highscore only counts as new once, and a later lower score must not replace the
		// stored 9999.
		Assert.False(ScoreManager.Instance.NewHighscoreReached());
		ScoreManager.Instance.ResetScore();
		ScoreManager.Instance.IncreaseScore();
		Assert.Equal("1", Sprite("ScoreDigit"));
		Assert.False(ScoreManager.Instance.NewHighscoreReached());
		Assert.Equal(9999, PlayerPrefs.GetInt("Highscore"));
	}

	[Fact]
	public void FansIndexAroundTheirCentreAndTheSavedBufferLeavesTheListAlone()
	{
		var builder = new Meshbuilder();
		builder.AddTriangle(0, 0, 1, 0, 0, 1, new Color(1, 1, 1, 1));
		// The fan's first vertex lands at index 3, after the triangle's three, and that index is
		// returned.
		Assert.Equal(3, builder.AddFan(0, 0, 2, 0, 180, 1, new Color(0, 1, 0, 1)));
		Mesh mesh = builder.GetMesh();
		// The triangle keeps its order, while the fan's triangles are listed with rim indices
		// descending and centre index 3 last.
		Assert.Equal(new[] { 0, 1, 2, 5, 4, 3, 7, 6, 3 }, mesh.triangles);
		Assert.Equal(0, mesh.vertices[4].x, 4);
		Assert.Equal(1, mesh.vertices[4].y, 4);
		Assert.Equal(1, mesh.vertices[5].x, 4);
		Assert.Equal(8, mesh.colors.Length);
		builder.SaveVertexBuffer();
		builder.SetSavedVertex(new Vector3(9, 9, 0), 0);
		builder.ApplySavedVertex();
		// The mesh fetched earlier shows the change, while GetVertex still returns the list's own
		// value.
		Assert.Equal(new Vector3(9, 9, 0), mesh.vertices[0]);
		Assert.Equal(Vector3.zero, builder.GetVertex(0));
		builder.ApplyVertex();
		Assert.Equal(Vector3.zero, mesh.vertices[0]);
	}
}
