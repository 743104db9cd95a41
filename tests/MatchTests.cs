/*
 * End-to-end tests of the paintball match. Each test enters the match scene through Match, fires a
 * ball through PaintBallManager or the Messenger, steps the engine a set number of frames, then
 * checks the ball, decals, sounds and scoreboard labels. Ball returns the single live PaintBall,
 * and Within gives Vector3 assertions a distance tolerance.
 */
using System;
using UnityEngine;
using Xunit;

public class MatchTests : World
{
	static GameObject Box(string name, Vector3 position, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	/// <summary>
	/// Returns the first PaintBall, or null once none remain, so a null result means the ball has
	/// splatted or expired.
	/// </summary>
	static PaintBall Ball() { return Array.Find(UnityEngine.Object.FindObjectsOfType(typeof(PaintBall)), o => true) as PaintBall; }

	[Fact]
	public void APaintBallFliesAndSplatsOnAWall()
	{
		Match().CreatePaintBall(Scenes.paintBallPrefab, Vector3.forward * 50, new Vector3(0, 1, 0));
		PaintBall ball = Ball();
		Frames(26);
		// Unity's overloaded == makes a destroyed ball compare equal to null.
		Assert.True(ball == null);
		Transform decal = Find("Wall").transform.Find("Decal");
		Assert.Equal("Splat", decal.GetComponent<MeshRenderer>().material.name);
		Vector3[] corners = decal.GetComponent<MeshFilter>().mesh.vertices;
		// The centre is the midpoint of vertices 0 and 2 in world space. Fired from one unit up,
		// the ball has fallen to between 0.2 and 0.3 by the time it splats.
		Vector3 centre = decal.TransformPoint((corners[0] + corners[2]) * 0.5f);
		Assert.Equal(new Vector3(0, centre.y, 19.49f), centre, new Within(0.001f));
		Assert.InRange(centre.y, 0.2f, 0.3f);
		Assert.Equal(new Vector3(0, 0, -1), Find("SplatEffect(Clone)").transform.up);
		Assert.Equal(0, Find("SplatEffect(Clone)").transform.childCount);
		Assert.True(Active("Drop"));
	}

	[Fact]
	public void APaintBallHitOnAPlayerShowsAsAnOutAndTheShootersPointsOnTheScoreboard()
	{
		// This line runs before quick match, so the match joins Bob's Arena room and Bob can then
		// be found as a player.
		PaintBallManager manager = Match("other room Bob Arena 8 TestMatchScene");
		PhotonPlayer bob = PhotonNetwork.Server.FindPlayer("Bob");
		Box("Bob", new Vector3(0, 0, 10), Vector3.one).AddComponent<CharDamageReceiver>().owner = bob;
		Scenes.paintBallPrefab.m_damage = 2.6f;
		manager.CreatePaintBall(Scenes.paintBallPrefab, Vector3.forward * 50, Vector3.zero);
		Frames(15);
		Assert.Null(Ball());
		Assert.True(Find("ImpactSound(Clone)").audio.isPlaying);
		Assert.Null(Find("Wall").transform.Find("Decal"));
		Run("key Tab");
		Assert.Equal(new string[] { "Bob", "0", "1", "0.00" }, new string[] { Text("Name"), Text("Points"), Text("Out"), Text("Ratio") });
		Assert.Equal(new string[] { "3", "0", "3" }, new string[] { Text("Points#2"), Text("Out#2"), Text("Ratio#2") });
		// Ratio is recomputed from custom properties: GoalScore 5 over DeathCount 2 gives 2.50.
		bob.customProperties["GoalScore"] = 5;
		bob.customProperties["DeathCount"] = 2;
		Frames(1);
		Assert.Equal("2.50", Text("Ratio"));
	}

	[Fact]
	public void ANearMissWooshesAndAnOwnShotWearsThePlayersColour()
	{
		PaintBallManager manager = Match();
		Box("Runner", new Vector3(1.2f, 0, 8), Vector3.one).tag = "Player";
		GameObject gun = new GameObject("Gun");
		gun.transform.position = new Vector3(0, -0.5f, 0);
		Scenes.paintBallPrefab.firePoint = gun.transform;
		PlayerStatistics.instance.paintballColor = Color.green;
		manager.CreatePaintBall(Scenes.paintBallPrefab, Vector3.forward * 50, Vector3.zero);
		Frames(2);
		PaintBall ball = Ball();
		Assert.Equal(Color.green, ball.renderer.material.color);
		Assert.Equal(Color.green, ball.m_splatPrefab[0].i_material.color);
		Assert.Same(gun.transform, Find("ShotSound(Clone)").transform.parent);
		Assert.True(Find("ShotSound(Clone)").audio.isPlaying);
		// After two frames the ball is one unit ahead of the gun, not of the zero start that was
		// passed in.
		Assert.Equal(new Vector3(0, -0.5f, 1), ball.transform.position, new Within(0.05f));
		// The ball stays silent until it passes Runner, a Player-tagged box 1.2 to the side; after
		// that it plays the woosh clip.
		Assert.False(ball.audio.isPlaying);
		Frames(8);
		Assert.Equal("woosh", ball.audio.clip.name);
		Assert.True(ball.audio.isPlaying);
	}

	[Fact]
	public void APaintBallThatHitsNothingLivesSevenSeconds()
	{
		Match().CreatePaintBall(Scenes.paintBallPrefab, Vector3.up * 30, Vector3.zero);
		// The ball is alive at 349 frames and gone by 351. At the 0.02 step used in the trajectory
		// test, seven seconds is 350 frames.
		Frames(349);
		Assert.NotNull(Ball());
		Frames(2);
		Assert.Null(Ball());
	}

	[Fact]
	public void ThePaintBallManagerMakesABallAtTheStartHeadingAlongTheDirection()
	{
		Match();
		// The direction (30,0,40) has length 50, which becomes the initial velocity, and
		// normalises to forward (0.6,0,0.8). The third argument is the start position.
		Messenger.Broadcast("PaintBallManager:CreatePaintBall", Scenes.paintBallPrefab, new Vector3(30, 0, 40), new Vector3(5, 2, 0));
		PaintBall ball = Ball();
		Assert.Equal(new Vector3(5, 2, 0), ball.transform.position);
		Assert.Equal(new Vector3(0.6f, 0, 0.8f), ball.transform.forward);
		Assert.Equal(50, ball.m_initialVelocity, 3);
		Assert.Same(PhotonNetwork.player, ball.m_owner);
		Frames(1);
		// One frame moves x and z by forward times 50 times 0.02, which is one unit, and moves y
		// down by 9.3 times 0.02 squared.
		Assert.Equal(new Vector3(5.6f, 2 - 9.3f * 0.02f * 0.02f, 0.8f), ball.transform.position, new Within(0.0001f));
	}

	[Fact]
	public void TheMatchLoadsWithoutErrorAndTheDecalManagerKeepsASplatParticlePerSplat()
	{
		// Console output is captured while the match loads, and it is restored even if Match
		// throws.
		System.IO.TextWriter console = Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		Console.SetOut(log);
		try { Match(); }
		finally { Console.SetOut(console); }
		Assert.DoesNotContain("[error]", log.ToString());
		Messenger.Broadcast("DecalManager:CreateSplat", new Vector3(1, 2, 3), Vector3.up);
		Messenger.Broadcast("DecalManager:CreateSplat", new Vector3(4, 5, 6), Vector3.up);
		Particle[] splats = Find("DecalManager").GetComponent<ParticleEmitter>().particles;
		Assert.Equal(new Vector3[] { new Vector3(1, 2, 3), new Vector3(4, 5, 6) }, Array.ConvertAll(splats, p => p.position));
	}

	[Fact]
	public void ANetRoomRowJoinsItsRoom()
	{
		Host.Start();
		Run("other room Dan Open 4 TestMatchScene");
		// FPSNetRoom wraps a room list entry, and Connect joins that room.
		new FPSNetRoom(Array.Find(PhotonNetwork.GetRoomList(), r => r.name == "Open")).Connect();
		Frames(2);
		Assert.Equal("Open", PhotonNetwork.room.name);
	}
}

/// <summary>Vectors equal within a distance.</summary>
public class Within : System.Collections.Generic.IEqualityComparer<Vector3>
{
	readonly float m_distance;
	public Within(float distance) { m_distance = distance; }
	public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude <= m_distance; }
	/// <summary>
	/// A constant hash makes equality depend on Equals alone.
	/// </summary>
	public int GetHashCode(Vector3 v) { return 0; }
}
