/*
 * Checks small engine-side jobs: spinning, look-at and line-moving components after 50 frames, and
 * spawn helpers that clone a prefab at a point with an optional rotation and lifetime. It also
 * covers the rollover of time played, sprite angle randomising, and the registry of event trackers
 * fed by Messenger broadcasts. Each test builds its own objects or resets the shared static state
 * it reads, then steps frames or calls methods and checks the result.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineJobTests : World
{
	[Fact]
	public void RotatingLookingAndPlacingObjects()
	{
		RotateContainer spin = Make<RotateContainer>("Spinner");
		spin.y = 90;
		LookAtCameraForMainMenu look = Make<LookAtCameraForMainMenu>("Model");
		look.speed = 45;
		GameObject parent = new GameObject("Board");
		MovePlayerLine line = new GameObject("Line").AddComponent<MovePlayerLine>();
		line.transform.parent = parent.transform;
		parent.transform.position = new Vector3(1, 2, 3);
		Frames(50);
		// Turning Vector3.forward 90 degrees about y gives Vector3.right, so the spinner's total
		// turn is 90 degrees.
		Assert.Equal(Vector3.right, spin.transform.rotation * Vector3.forward);
		Assert.Equal(45, look.transform.localEulerAngles.y, 2);
		Assert.Equal(new Vector3(0, 0, -35), line.transform.localPosition);
		// The world position is the parent's (1, 2, 3) plus the local (0, 0, -35), since the
		// parent has no rotation and unit scale: (1, 2, -32).
		Assert.Equal(new Vector3(1, 2, -32), line.transform.position);
	}

	[Fact]
	public void SpawnHelpersPlaceCopiesAndTimedOnesGo()
	{
		GameObject prefab = EngineHost.Prefab(() => { GameObject p = new GameObject("Crate"); new GameObject("Lid").transform.parent = p.transform; return p; });
		GameObject plain = UnityEx.GameObjectAtPoint(prefab, new Vector3(1, 0, 0));
		GameObject turned = UnityEx.GameObjectAtPoint(prefab, Vector3.up, Quaternion.AngleAxis(90, Vector3.up));
		GameObject timed = UnityEx.GameObjectAtPoint(prefab, Vector3.zero, 0.5f);
		GameObject timedTurned = UnityEx.GameObjectAtPoint(prefab, Vector3.zero, Quaternion.identity, 1f);
		Assert.Equal("Crate(Clone)", plain.name);
		Assert.NotNull(plain.transform.Find("Lid"));
		Assert.Equal(new Vector3(1, 0, 0), plain.transform.position);
		Assert.Equal(Vector3.right, turned.transform.forward);
		// After 30 frames the copy with a 0.5 lifetime is gone but the one with a lifetime of 1
		// remains. Twenty-one more frames remove it, while the plain copy, which has no lifetime,
		// stays.
		Frames(30);
		Assert.True(timed == null);
		Assert.False(timedTurned == null);
		Frames(21);
		Assert.True(timedTurned == null);
		Assert.False(plain == null);
		// Only clones are in the scene, so the template is not found by its own name.
		Assert.Null(GameObject.Find("Crate"));
	}

	[Fact]
	public void TimePlayedRollsOverAndTheStatisticsSurviveALoad()
	{
		PlayerStatistics stats = PlayerStatistics.instance;
		stats.secondsPlayed = 61.5f;
		stats.minutesPlayed = 59;
		stats.hoursPlayed = 23;
		// Rollover carries upward: 61.5 seconds become 1.5 and add a minute, 59 + 1 minutes become
		// 0 and add an hour, and 23 + 1 hours become 0 and add a day.
		stats.TimePlayed();
		Assert.Equal(new float[] { 1.5f, 0 }, new float[] { stats.secondsPlayed, stats.minutesPlayed });
		Assert.Equal(0, stats.hoursPlayed);
		Assert.Equal(1, stats.daysPlayed);
		stats.secondsPlayed = 30;
		// Below 60 seconds nothing rolls over.
		stats.TimePlayed();
		Assert.Equal(30, stats.secondsPlayed);
		EngineHost.LoadScene("ReadyRoom");
		Assert.Same(stats, PlayerStatistics.instance);
	}

	[Fact]
	public void SpriteOwnerRandomisesItsAngleOnlyWhenAsked()
	{
		SpriteOwner random = Make<SpriteOwner>("Random");
		random.rotation = 400;
		SpriteOwner kept = Make<SpriteOwner>("Kept");
		// m_randomAngle is private, so reflection turns it off for the kept sprite only.
		typeof(SpriteOwner).GetField("m_randomAngle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(kept, false);
		kept.rotation = 12;
		Frames(1);
		Assert.InRange(random.rotation, 0, 360);
		Assert.Equal(12, kept.rotation);
	}

	[Fact]
	public void EventTrackersCountBroadcastsAndTheFirstOfANameIsKept()
	{
		// The static dictionary is replaced so that trackers left by earlier tests cannot answer
		// GetTracker.
		EventManager.m_events = new Dictionary<string, EventTracker>();
		EventTracker first = new EventTracker("Flag.Taken");
		CountingTracker second = new CountingTracker("Flag.Taken");
		Messenger.Broadcast("Flag.Taken");
		Messenger.Broadcast("Flag.Taken");
		// A second tracker with the same name does not replace the first in the registry, yet it
		// still counts both broadcasts through its override.
		Assert.Same(first, EventManager.GetTracker("Flag.Taken"));
		Assert.Equal(2, second.count);
		Assert.Null(EventManager.GetTracker("Flag.Dropped"));
	}
}

/// <summary>A tracker that counts through its own override.</summary>
public class CountingTracker : EventTracker
{
	public int count;
	public CountingTracker(string eventName) : base(eventName) { }
	public override void OnTrigger() { count++; }
}
