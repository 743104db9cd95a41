using UnityEngine;
using Xunit;

public class AnimationAudioTests : World
{
	static Animation Clips(GameObject go, WrapMode mode, float length, params string[] names)
	{
		Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string name in names)
		{
			animation.AddClip(new AnimationClip(name, length), name);
			animation[name].wrapMode = mode;
		}
		return animation;
	}

	static Transform Child(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		return go.transform;
	}

	/// <summary>First-person arms as a scene would hold them: fields set before Awake.</summary>
	static FPAnimController Arms(out Camera gunCam, out Camera mainCam)
	{
		Camera gun = new GameObject("GunCam").AddComponent<Camera>(), main = new GameObject("MainCam").AddComponent<Camera>();
		Transform home = Child("Home", null, Vector3.zero), sight = Child("Sight", null, new Vector3(0, 0.1f, 0.2f));
		GameObject prefab = EngineHost.Prefab(() => {
			GameObject arms = new GameObject("Arms");
			Clips(arms, WrapMode.Loop, 1, "Walking", "rifle_hip_idle");
			Clips(arms, WrapMode.Once, 0.5f, "Reload", "Fire");
			FPAnimController c = arms.AddComponent<FPAnimController>();
			c.m_gunPivot = new GameObject("Pivot").transform;
			c.m_homePosition = home;
			c.m_sightPosition = sight;
			c.m_gunCam = gun.transform;
			c.m_mainCam = main.transform;
			c.m_sightSpeed = 4;
			c.m_camAnimator = new CameraAnimator();
			c.m_camAnimator.m_camera = main.transform;
			c.m_camAnimator.m_walkAnimation = "Walking";
			c.m_camAnimator.m_bounceMagnitude = 0.1f;
			c.m_GunClip = new GameObject("GunClip").transform;
			c.m_GunClip.gameObject.AddComponent<MeshRenderer>();
			return arms;
		});
		gunCam = gun;
		mainCam = main;
		return ((GameObject)Object.Instantiate(prefab)).GetComponent<FPAnimController>();
	}

	[Fact]
	public void FirstPersonArmsWalkReloadFireAndSight()
	{
		Camera gunCam, mainCam;
		FPAnimController arms = Arms(out gunCam, out mainCam);
		Animation animation = arms.animation;
		Messenger.Broadcast<Vector3>("FPAC.SetVelocityVector", new Vector3(0, 0, 3));
		Frames(20);
		Assert.Equal(new float[] { 1, 0 }, new float[] { animation["Walking"].weight, animation["rifle_hip_idle"].weight });
		Assert.Equal(0.65f, animation["Walking"].speed, 4);
		Messenger.Broadcast<float>("FPAC.StartReload", 1);
		Messenger.Broadcast<float>("FPAC.StartFire", 2);
		Frames(1);
		Assert.True(animation["Reload"].enabled);
		Assert.False(animation["Fire"].enabled);
		Frames(25);
		Assert.False(animation["Reload"].enabled);
		Messenger.Broadcast<float>("FPAC.StartFire", 2);
		Assert.Equal(2, animation["Fire"].speed);
		Messenger.Broadcast<Vector3>("FPAC.SetVelocityVector", Vector3.zero);
		Messenger.Broadcast<bool>("FPAC.SetSighted", true);
		Frames(20);
		Assert.Equal(new float[] { 35, 36 }, new float[] { gunCam.fieldOfView, mainCam.fieldOfView });
		Assert.Equal(new Vector3(0, 0.1f, 0.2f), gunCam.transform.position, new Within(0.01f));
		Messenger.Broadcast<bool>("FPAC.SetSighted", false);
		Frames(20);
		Assert.Equal(new float[] { 60, 60, 0, 1 }, new float[] { gunCam.fieldOfView, mainCam.fieldOfView, animation["Walking"].weight, animation["rifle_hip_idle"].weight });
	}

	[Fact]
	public void FirstPersonArmsSwayDriftBobAndHideTheirClip()
	{
		Camera gunCam, mainCam;
		FPAnimController arms = Arms(out gunCam, out mainCam);
		Messenger.Broadcast<Vector3>("FPAC.SetTurnRate", new Vector3(15, 0, 0));
		Messenger.Broadcast<Vector3>("FPAC.SetVelocityVector", new Vector3(0, 0, 6));
		Frames(12);
		Assert.True(arms.m_gunPivot.forward.x < -0.05f);
		Assert.True(gunCam.transform.position.z > 0.01f);
		AnimationState walk = arms.animation["Walking"];
		Assert.Equal(Mathf.Abs(Mathf.Sin((walk.time - walk.speed * Time.deltaTime) * Mathf.PI * 2)) * 0.1f, mainCam.transform.localPosition.y, 4);
		Messenger.Broadcast<bool>("FPAC.SetSprint", true);
		Frames(1);
		Assert.Equal(Mathf.Abs(Mathf.Sin((walk.time - walk.speed * Time.deltaTime) * Mathf.PI * 2)) * 0.17f, mainCam.transform.localPosition.y, 4);
		arms.HideGunClip();
		Assert.False(arms.m_GunClip.GetComponent<MeshRenderer>().enabled);
		arms.ShowGunClip();
		Assert.True(arms.m_GunClip.GetComponent<MeshRenderer>().enabled);
		Messenger.Broadcast("FPAC.KillObject");
		Frames(1);
		Assert.True(arms == null);
	}

	[Fact]
	public void TheBodyCrossFadesPosesAndPlaysWeaponClipsOnTheUpperLayer()
	{
		GameObject root = new GameObject("Player");
		NetPlayer net = root.AddComponent<NetPlayer>();
		Transform body = Child("Body", root.transform, Vector3.zero);
		Animation animation = Clips(body.gameObject, WrapMode.Loop, 1, "LocoStand", "LocoCrouch", "prone_idle", "prone_for", "prone_left", "prone_back", "prone_right", "rifle_hip_idle");
		Clips(body.gameObject, WrapMode.Default, 0.5f, "rifle_put_away", "rifle_pull_out", "pistol_put_away", "pistol_pull_out", "rifle_hip_fire", "rifle_reload", "pistol_hip_fire", "pistol_reload");
		body.gameObject.AddComponent<BodyAnimController>().m_mixingTransformRoot = Child("Spine", body, Vector3.zero);
		animation.Play("LocoStand");
		Frames(1);
		Assert.Equal(new int[] { 1, 1 }, new int[] { animation["rifle_reload"].layer, animation["pistol_put_away"].layer });
		net.crouching = true;
		Frames(20);
		Assert.Equal(new float[] { 1, 0 }, new float[] { animation["LocoCrouch"].weight, animation["LocoStand"].weight });
		net.crouching = false;
		net.prone = true;
		root.transform.Translate(0, 0, 0.5f);
		Frames(1);
		Assert.Equal(new float[] { 0, 0.98f, 0.02f }, new float[] { animation["LocoCrouch"].weight, animation["LocoStand"].weight, animation["prone_idle"].weight });
		Assert.True(animation["prone_for"].enabled && !animation["prone_back"].enabled);
		Frames(55);
		Assert.Equal(1, animation["prone_idle"].weight);
		net.prone = false;
		Frames(55);
		Assert.Equal(new float[] { 1, 0 }, new float[] { animation["LocoStand"].weight, animation["prone_idle"].weight });
		BodyAnimController controller = body.GetComponent<BodyAnimController>();
		controller.StartSwapWeaponAnimations(GunType.Rifle);
		Frames(10);
		Assert.True(animation["pistol_put_away"].enabled);
		Assert.False(animation["rifle_pull_out"].enabled);
		Frames(45);
		Assert.False(animation["pistol_put_away"].enabled);
		Assert.Equal(1, animation["rifle_pull_out"].weight);
		Assert.Equal(0.5f, animation["rifle_pull_out"].time);
		controller.StartWeaponReloadAnimation(GunType.Pistol);
		controller.StartWeaponFireAnimation(GunType.Rifle);
		Assert.True(animation["pistol_reload"].enabled && animation["rifle_hip_fire"].enabled);
		Assert.Equal(1, animation["LocoStand"].weight);
	}

	[Fact]
	public void ASpeedBandSetsItsClipsWeightAndPlaybackSpeed()
	{
		GameObject walker = new GameObject("Walker");
		Clips(walker, WrapMode.Loop, 1, "WalkForward");
		walker.AddComponent<CharAnimController>();
		Frames(150);
		AnimationState walk = walker.animation["WalkForward"];
		Assert.Equal((1.49f - 0.05f) / 1.95f, walk.speed, 2);
		Assert.InRange(walk.weight, 0.7f, 0.8f);
		Frames(40);
		Assert.InRange(walk.weight, 0.55f, 0.7f);
	}

	[Fact]
	public void FootStepsPlayAfterTheirPeriodWithAVariedPitch()
	{
		GameObject owner = new GameObject("Feet");
		FootStepAudio steps = new FootStepAudio(new AudioClip[] { Scenes.Clip("step1", 0.2f), Scenes.Clip("step2", 0.2f) }, owner);
		steps.moving = true;
		steps.currentSpeed = FootStepSpeed.Running;
		AudioSource[] sources = { owner.transform.GetChild(0).audio, owner.transform.GetChild(1).audio };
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
		FadeInOut fade = go.AddComponent<FadeInOut>();
		fade.m_startEnabled = true;
		Frames(1);
		Assert.True(source.isPlaying);
		fade.FadeSoundOut();
		Frames(10);
		Assert.False(source.isPlaying);
		fade.FadeSoundIn();
		fade.SetModifiedPitch(0.5f);
		Frames(10);
		Assert.True(source.isPlaying);
		Assert.InRange(source.volume, 0.8f, 0.9f);
		Assert.Equal(1.5f, source.pitch, 1);
	}

	[Fact]
	public void AModifiedSourceRandomisesVolumeAndPitchAndEndsWithItsClip()
	{
		GameObject prefab = EngineHost.Prefab(() => {
			GameObject shot = new GameObject("Shot");
			shot.AddComponent<AudioSource>().clip = Scenes.Clip("bang", 0.5f);
			ModAudioSource mod = shot.AddComponent<ModAudioSource>();
			mod.m_volume = 0.8f;
			mod.m_volumeRandom = 0.1f;
			mod.m_pitch = 1;
			mod.m_pitchRandom = 0.2f;
			return shot;
		});
		GameObject copy = (GameObject)Object.Instantiate(prefab);
		Assert.InRange(copy.audio.volume, 0.7f, 0.9f);
		Assert.InRange(copy.audio.pitch, 0.8f, 1.2f);
		prefab.audio.loop = true;
		GameObject looping = (GameObject)Object.Instantiate(prefab);
		Frames(24);
		Assert.False(copy == null);
		Frames(2);
		Assert.True(copy == null);
		Assert.False(looping == null);
	}

	[Fact]
	public void TheAtlasPacksTheSubTexturesAndDressesTheChildren()
	{
		GameObject sheet = new GameObject("Sheet");
		MeshRenderer child = Child("Quad", sheet.transform, Vector3.zero).gameObject.AddComponent<MeshRenderer>();
		TexAtlasMaker maker = sheet.AddComponent<TexAtlasMaker>();
		maker.m_maximumAtlasSize = 256;
		maker.m_subTextures = new Texture2D[] { new Texture2D(64, 64), new Texture2D(128, 32), new Texture2D(100, 100) };
		Frames(1);
		Assert.Same(maker.m_atlas, child.material.mainTexture);
		Rect[] rects = maker.m_rects;
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(maker.m_subTextures[i].width, rects[i].width * maker.m_atlas.width, 3);
			Assert.Equal(maker.m_subTextures[i].height, maker[i].height * maker.m_atlas.height, 3);
			Assert.InRange(rects[i].x + rects[i].width, 0, 1);
			for (int j = 0; j < i; j++)
				Assert.True(rects[i].x >= rects[j].x + rects[j].width + 2f / maker.m_atlas.width || rects[j].x >= rects[i].x + rects[i].width + 2f / maker.m_atlas.width
					|| rects[i].y >= rects[j].y + rects[j].height + 2f / maker.m_atlas.height || rects[j].y >= rects[i].y + rects[i].height + 2f / maker.m_atlas.height);
		}
	}
}
