/*
 * Drives the animation and audio behaviours through the World test base: each test builds or
 * spawns objects, steps simulated frames with Frames, and then checks animation states, cameras,
 * transforms or audio sources. The first-person arms are driven by Messenger broadcasts named
 * FPAC.*, while the body, speed-band and audio tests call their components directly. Clips and
 * Child assemble bare objects that a controller can then be added to. Arms calls Match and then
 * fetches the FPAnimController from the object named Arms(Clone).
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class AnimationAudioTests : World
{
	static Animation Clips(GameObject go, WrapMode mode, float length, params string[] names)
	{
		// Reusing an Animation already on the object lets two Clips calls with different wrap
		// modes fill one component, as the body test does.
		Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string name in names)
		{
			animation.AddClip(new AnimationClip(name, length), name);
			// The wrap mode is set on each state after AddClip, so every name in one call shares
			// the given mode and length.
			animation[name].wrapMode = mode;
		}
		return animation;
	}

	static Transform Child(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// Position is assigned after parenting, so it is read as a world position and stored as an
		// offset from the parent.
		go.transform.position = position;
		return go.transform;
	}

	static FPAnimController Arms() { Match(); return Find("Arms(Clone)").GetComponent<FPAnimController>(); }

	[Fact]
	public void FirstPersonArmsWalkReloadFireAndSight()
	{
		FPAnimController arms = Arms();
		Camera gunCam = Find("GunCam").camera, mainCam = Find("Main Camera").camera;
		Animation animation = arms.animation;
		Messenger.Broadcast<Vector3>("FPAC.SetVelocityVector", new Vector3(0, 0, 3));
		Frames(20);
		// Twenty frames at forward speed 3 are expected to complete the crossfade into Walking and
		// leave hip idle at zero weight.
		Assert.Equal(new float[] { 1, 0 }, new float[] { animation["Walking"].weight, animation["rifle_hip_idle"].weight });
		Assert.Equal(0.65f, animation["Walking"].speed, 4);
		Messenger.Broadcast<float>("FPAC.StartReload", 1);
		Messenger.Broadcast<float>("FPAC.StartFire", 2);
		Frames(1);
		// Fire is requested while Reload runs and must stay disabled, so a running reload blocks
		// firing until it ends.
		Assert.True(animation["Reload"].enabled);
		Assert.False(animation["Fire"].enabled);
		Frames(25);
		Assert.False(animation["Reload"].enabled);
		// No frame is stepped here, so the broadcast alone must enable Fire and set its speed to
		// the value passed.
		Messenger.Broadcast<float>("FPAC.StartFire", 2);
		Assert.True(animation["Fire"].enabled);
		Assert.Equal(2, animation["Fire"].speed);
		Messenger.Broadcast<Vector3>("FPAC.SetVelocityVector", Vector3.zero);
		Messenger.Broadcast<bool>("FPAC.SetSighted", true);
		Frames(20);
		Assert.Equal(new float[] { 35, 36 }, new float[] { gunCam.fieldOfView, mainCam.fieldOfView });
		// Sighting narrows both cameras' field of view and moves the gun camera to a fixed point,
		// checked to within 0.01 on each axis.
		Assert.Equal(new Vector3(0, 0.1f, 0.2f), gunCam.transform.position, new Within(0.01f));
		Messenger.Broadcast<bool>("FPAC.SetSighted", false);
		Frames(20);
		Assert.Equal(new float[] { 60, 60, 0, 1 }, new float[] { gunCam.fieldOfView, mainCam.fieldOfView, animation["Walking"].weight, animation["rifle_hip_idle"].weight });
	}

	[Fact]
	public void FirstPersonArmsSwayDriftBobAndHideTheirClip()
	{
		FPAnimController arms = Arms();
		Transform gunCam = Find("GunCam").transform, mainCam = Find("Main Camera").transform;
		// A twist magnitude of 2 makes 2 the multiplier in the roll check below.
		arms.m_camAnimator.m_twistMagnitude = 2;
		Messenger.Broadcast<Vector3>("FPAC.SetTurnRate", new Vector3(15, 0, 0));
		Messenger.Broadcast<Vector3>("FPAC.SetVelocityVector", new Vector3(0, 0, 6));
		Frames(12);
		Assert.True(arms.m_gunPivot.forward.x < -0.05f);
		Assert.True(gunCam.position.z > 0.01f);
		AnimationState walk = arms.animation["Walking"];
		// The expected bob uses the Walking clip time backed off by one frame's advance (speed
		// times deltaTime), which is the phase before this frame moved the clip. At walking pace
		// the height is 0.1 times the absolute sine.
		Assert.Equal(Mathf.Abs(Mathf.Sin((walk.time - walk.speed * Time.deltaTime) * Mathf.PI * 2)) * 0.1f, mainCam.localPosition.y, 4);
		// The roll is this frame's twist alone, not a sum over the frames walked.
		Assert.Equal((Mathf.Sin((walk.time - walk.speed * Time.deltaTime) * Mathf.PI * 2) * 2 + 360) % 360, mainCam.localEulerAngles.z, 2);
		Messenger.Broadcast<bool>("FPAC.SetSprint", true);
		Frames(1);
		// One frame into sprinting, the same formula holds with 0.17 in place of 0.1.
		Assert.Equal(Mathf.Abs(Mathf.Sin((walk.time - walk.speed * Time.deltaTime) * Mathf.PI * 2)) * 0.17f, mainCam.localPosition.y, 4);
		arms.HideGunClip();
		Assert.False(arms.m_GunClip.GetComponent<MeshRenderer>().enabled);
		arms.ShowGunClip();
		Assert.True(arms.m_GunClip.GetComponent<MeshRenderer>().enabled);
		AnimationState reload = arms.animation["Reload"];
		Messenger.Broadcast("FPAC.KillObject");
		Frames(1);
		// Comparing with null succeeds for a destroyed object through the engine's overloaded
		// equality, so the kill broadcast destroyed the arms within one frame.
		Assert.True(arms == null);
		Messenger.Broadcast<float>("FPAC.StartReload", 1);
		// Reload stays disabled, so the late StartReload broadcast no longer reaches the destroyed
		// controller.
		Assert.False(reload.enabled);
	}

	[Fact]
	public void TheBodyCrossFadesPosesAndPlaysWeaponClipsOnTheUpperLayer()
	{
		GameObject root = new GameObject("Player");
		NetPlayer net = root.AddComponent<NetPlayer>();
		Transform body = Child("Body", root.transform, new Vector3(0, 0, 1));
		Animation animation = Clips(body.gameObject, WrapMode.Loop, 1, "LocoStand", "LocoCrouch", "prone_idle", "prone_for", "prone_left", "prone_back", "prone_right", "rifle_hip_idle");
		Clips(body.gameObject, WrapMode.Default, 0.5f, "rifle_put_away", "rifle_pull_out", "pistol_put_away", "pistol_pull_out", "rifle_hip_fire", "rifle_reload", "pistol_hip_fire", "pistol_reload");
		body.gameObject.AddComponent<BodyAnimController>().m_mixingTransformRoot = Child("Spine", body, Vector3.zero);
		animation.Play("LocoStand");
		Frames(1);
		// After a single frame the controller has moved weapon clips such as rifle_reload and
		// pistol_put_away onto layer 1.
		Assert.Equal(new int[] { 1, 1 }, new int[] { animation["rifle_reload"].layer, animation["pistol_put_away"].layer });
		net.crouching = true;
		Frames(20);
		Assert.Equal(new float[] { 1, 0 }, new float[] { animation["LocoCrouch"].weight, animation["LocoStand"].weight });
		net.crouching = false;
		net.prone = true;
		// Moving the root forward by 0.5 as prone begins makes prone_for, not prone_back, the
		// enabled direction clip.
		root.transform.Translate(0, 0, 0.5f);
		Frames(1);
		Assert.Equal(new float[] { 0, 0.98f, 0.02f }, new float[] { animation["LocoCrouch"].weight, animation["LocoStand"].weight, animation["prone_idle"].weight });
		Assert.True(animation["prone_for"].enabled && !animation["prone_back"].enabled);
		Frames(55);
		Assert.Equal(new float[] { 1, 0 }, new float[] { animation["prone_idle"].weight, animation["prone_for"].weight });
		net.prone = false;
		Frames(55);
		Assert.Equal(new float[] { 1, 0 }, new float[] { animation["LocoStand"].weight, animation["prone_idle"].weight });
		BodyAnimController controller = body.GetComponent<BodyAnimController>();
		// Swapping to the rifle plays pistol_put_away first and only then rifle_pull_out, checked
		// at 10 frames and again 45 frames later.
		controller.StartSwapWeaponAnimations(GunType.Rifle);
		Frames(10);
		Assert.True(animation["pistol_put_away"].enabled);
		Assert.False(animation["rifle_pull_out"].enabled);
		Frames(45);
		Assert.False(animation["pistol_put_away"].enabled);
		Assert.Equal(1, animation["rifle_pull_out"].weight);
		// The pull-out clip is 0.5 long with WrapMode.Default and is expected to rest at its end
		// time, 0.5, at full weight.
		Assert.Equal(0.5f, animation["rifle_pull_out"].time);
		controller.StartWeaponReloadAnimation(GunType.Pistol);
		controller.StartWeaponFireAnimation(GunType.Rifle);
		Assert.True(animation["pistol_reload"].enabled && animation["rifle_hip_fire"].enabled);
		// Reload and fire start at once without lowering LocoStand's weight from 1.
		Assert.Equal(1, animation["LocoStand"].weight);
	}

	[Fact]
	public void ChainedSpeedBandsSetWeightAndPlaybackSpeedAndHandOverPastAnEdge()
	{
		GameObject walker = new GameObject("Walker");
		Animation animation = Clips(walker, WrapMode.Loop, 1, "WalkForward", "Run");
		CharAnimController controller = walker.AddComponent<CharAnimController>();
		Frames(1);
		Assert.Equal(0, animation["WalkForward"].speed);
		// m_walkForward is private, so it is read by reflection. The new AnicClip for Run is not
		// stored, so the later Run weights depend on its constructor joining it to that band.
		new AnicClip((AnicClip)typeof(CharAnimController).GetField("m_walkForward", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(controller), animation["Run"], 2, 4, 1);
		Frames(149);
		// The expected walk speed is (1.49 - 0.05) / 1.95, about 0.738, compared to two decimal
		// places.
		Assert.Equal((1.49f - 0.05f) / 1.95f, animation["WalkForward"].speed, 2);
		Assert.InRange(animation["WalkForward"].weight, 0.75f, 0.85f);
		Frames(71);
		Assert.InRange(animation["WalkForward"].weight, 0.3f, 0.5f);
		Assert.InRange(animation["Run"].weight, 0.5f, 0.7f);
	}

	[Fact]
	public void FootStepsPlayAfterTheirPeriodWithAVariedPitch()
	{
		GameObject owner = new GameObject("Feet");
		FootStepAudio steps = new FootStepAudio(new AudioClip[] { Scenes.Clip("step1", 0.2f), Scenes.Clip("step2", 0.2f) }, owner);
		steps.moving = true;
		steps.currentSpeed = FootStepSpeed.Running;
		AudioSource[] sources = { owner.transform.GetChild(0).audio, owner.transform.GetChild(1).audio };
		// Pitch is forced to 2 first, so the later 0.9 to 1.1 range proves that a new pitch was
		// picked when the step played.
		sources[0].pitch = 2;
		// Twenty-four frames at running pace are not enough for the first step, and two more
		// frames start it.
		for (int i = 0; i < 24; i++) { Frames(1); steps.Update(); }
		Assert.False(sources[0].isPlaying);
		for (int i = 0; i < 2; i++) { Frames(1); steps.Update(); }
		Assert.True(sources[0].isPlaying);
		Assert.InRange(sources[0].pitch, 0.9f, 1.1f);
		steps.moving = false;
		for (int i = 0; i < 40; i++) { Frames(1); steps.Update(); }
		Assert.False(sources[0].isPlaying || sources[1].isPlaying);
	}

	[Fact]
	public void FadingOutStopsTheSoundAndFadingInRestoresIt()
	{
		GameObject go = new GameObject("Engine");
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Scenes.Clip("engine", 5);
		source.loop = true;
		source.volume = 0.8f;
		source.pitch = 1.2f;
		FadeInOut fade = go.AddComponent<FadeInOut>();
		fade.m_startEnabled = true;
		Frames(1);
		Assert.True(source.isPlaying);
		// The pitch set on the source before the fader starts stays at 1.2.
		Assert.Equal(1.2f, source.pitch);
		fade.FadeSoundOut();
		Frames(10);
		Assert.False(source.isPlaying);
		fade.FadeSoundIn();
		// The modified pitch is added to the base pitch: 1.2 plus 0.5 gives 1.7. A later 0.45
		// gives 1.65, not 2.15, so each call replaces the previous offset.
		fade.SetModifiedPitch(0.5f);
		Frames(10);
		Assert.True(source.isPlaying);
		Assert.InRange(source.volume, 0.8f, 0.9f);
		Assert.Equal(1.7f, source.pitch, 1);
		fade.SetModifiedPitch(0.45f);
		Frames(10);
		Assert.Equal(1.65f, source.pitch, 3);
	}

	[Fact]
	public void AShotsSoundPlaysWithARandomisedVolumeAndPitchAndEndsWithItsClip()
	{
		PaintBallManager manager = Match();
		Scenes.paintBallPrefab.firePoint = new GameObject("Gun").transform;
		// The prefab's source is set to pitch 3 so that the 0.9 to 1.1 check proves the spawned
		// copy gets a randomised pitch.
		Scenes.paintBallPrefab.m_shotSoundPrefab.audio.pitch = 3;
		manager.CreatePaintBall(Scenes.paintBallPrefab, Vector3.forward * 50, Vector3.zero);
		Frames(1);
		AudioSource shot = Find("ShotSound(Clone)").audio;
		Assert.True(shot.isPlaying);
		Assert.InRange(shot.volume, 0.7f, 0.9f);
		Assert.InRange(shot.pitch, 0.9f, 1.1f);
		Frames(14);
		// The sound object still exists 15 frames after firing and is gone 2 frames later, once
		// its clip has ended.
		Assert.False(shot == null);
		Frames(2);
		Assert.True(shot == null);
	}

	[Fact]
	public void TheAtlasDressesTheChildren()
	{
		GameObject sheet = new GameObject("Sheet");
		MeshRenderer child = Child("Quad", sheet.transform, Vector3.zero).gameObject.AddComponent<MeshRenderer>();
		TexAtlasMaker maker = sheet.AddComponent<TexAtlasMaker>();
		maker.m_maximumAtlasSize = 256;
		maker.m_subTextures = new Texture2D[] { new Texture2D(64, 64), new Texture2D(128, 32), new Texture2D(100, 100) };
		Frames(1);
		// Assert.Same requires the child's material to reference the very atlas instance the maker
		// built.
		Assert.Same(maker.m_atlas, child.material.mainTexture);
	}
}
