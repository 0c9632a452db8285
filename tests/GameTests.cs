/*
 * Drives the example scene through Program.Execute text commands and Program.Run frames, then
 * checks the scene's objects, GameManager's static state and the console log. The constructor
 * sends the console into a StringWriter, so logged lines such as "[sound] Explosion" can be
 * asserted through Out. Each test builds a new Scene over a deleted temp prefs file, so it starts
 * with no saved record or AdFree flag. Helpers such as Until, Crash and Farthest are built from
 * the same commands and frame steps.
 */
using System.IO;
using System.Linq;
using TunnelRushExample;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using VelnoLia.SimpleTween;
using VelnoLia.TunnelRush;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization=true)]

// Each test plays the example's scene in a fresh world, through typed commands where a player would;
// the player is invincible unless a test needs a crash.
public class GameTests
{
	Scene scene;
	StringWriter output=new StringWriter();
	/// <summary>
	/// GetTempFileName creates an empty file; the constructor deletes it, and the record test
	/// reopens the same path to check that saving worked.
	/// </summary>
	string prefs=Path.GetTempFileName();

	public GameTests()
	{
		System.Console.SetOut(output);
		File.Delete(prefs);
		// Set before the Scene is built, because the adverts test clears it and then expects a
		// set-up error from a new Scene.
		Advertisement.isInitialized=true;
		scene=new Scene(null,prefs);
		scene.player.isInvincible=true;
	}

	void Do(params string[] commands)
	{
		foreach(string command in commands) { Program.Execute(scene,command); }
	}

	string Out { get { return(output.ToString()); } }
	GameManager.GameState State { get { return(GameManager.CurrentState); } }
	float Distance { get { return(GameManager.LevelManager.TotalDistance); } }
	/// <summary>
	/// For a rotation only about z, the quaternion's z is sin(angle/2), so 2·asin(z) gives the
	/// angle in degrees: z≈0.1908 traces to 22°.
	/// </summary>
	double Turn { get { return(2.0*System.Math.Asin(scene.player.transform.parent.rotation.z)*180.0/System.Math.PI); } }
	bool Shown(int screen) { return(scene.screens[screen].gameObject.activeSelf); }
	string Popup { get { return(scene.popup.GetComponent<Text>().text); } }
	bool Growing { get { return(GameManager.LevelManager.EnableGeneration); } }
	/// <summary>
	/// Name of the LevelBlock with the largest z across all sections, that is, the block furthest
	/// along the tunnel.
	/// </summary>
	string Farthest { get { return(scene.sections.SelectMany(s=>s.GetComponentsInChildren<LevelBlock>()).OrderBy(b=>b.transform.position.z).Last().name); } }

	void Until(System.Func<bool> done)
	{
		// Steps at most 3000 frames; the final assert makes a condition that never comes true fail
		// rather than loop forever.
		for(int i=0; i<3000 && !done(); i++) { Program.Run(Program.FrameTime); }
		Assert.True(done());
	}

	// Barrier blocks straight in the player's way, so the run crashes for certain.
	void Crash()
	{
		scene.player.isInvincible=false;
		scene.sections[1].blocks=new LevelBlock[] { scene.barrierBlock };
		scene.sections[1].randomiseRotation=false;
		Do("wait 1","play");
		Until(()=>State==GameManager.GameState.Dead);
	}

	[Fact]
	public void StartUpFadesInToTheMainMenuOverTheMenuTunnel()
	{
		Do("wait 1.2");
		Assert.False(scene.screenFade.gameObject.activeSelf);
		Assert.True(Shown(0) && scene.music.clip.name=="IntroLoop");
		// The menu tunnel already moves before play, so distance grows while on the main menu.
		Assert.InRange(Distance,23f,25f);
		Assert.Equal((210f,300f),(RenderSettings.fogStartDistance,RenderSettings.fogEndDistance));
	}

	[Fact]
	public void PlayFadesToBlackThenStartsARunAtSectionOne()
	{
		Do("wait 1","play","wait 0.5");
		// Half a second after play the fade is still running and the state is still InMenus; by
		// 0.9 seconds the run has started.
		Assert.True(State==GameManager.GameState.InMenus && scene.screenFade.alpha>0.5f);
		Do("wait 0.4");
		Assert.True(State==GameManager.GameState.Playing && scene.hud.isActiveAndEnabled && scene.music.clip.name=="GameLoop");
		Assert.Contains("[analytics] Playing",Out);
		Assert.InRange(scene.player.Speed,27f,34f);
		Assert.Equal("SwitchIn",scene.sections[1].GetComponentsInChildren<LevelBlock>()[0].name);
	}

	[Fact]
	public void SectionsFollowEachOtherAndWrapToSectionOneOnOneBend()
	{
		// Sections one block long end at once, so section changes come within a few frames.
		scene.sections[1].sectionLength=scene.sections[2].sectionLength=1f;
		scene.sections[1].blocks=new LevelBlock[] { scene.barrierBlock };
		Do("wait 1","play","wait 1");
		Vector3 pivot=scene.sections[1].GetComponentsInChildren<PositionInTunnel>()[0].transform.position;
		// A block's world position is its straight-line z bent by CalcOffset at that z, relative
		// to CameraOffset.
		Assert.True((GameManager.LevelManager.CalcOffset(pivot.z)-GameManager.LevelManager.CameraOffset+pivot.z*Vector3.forward-pivot).magnitude<0.001f);
		Assert.Equal((Distance,GameManager.LevelManager.CalcOffset(0f)),(Shader.GetGlobalFloat("_ZOffset"),Shader.GetGlobalVector("_CameraOffset")));
		// The names are awaited in order, so the final Break1 shows that section 1 follows section
		// 2 again.
		foreach(string name in new string[] { "Break1","Break2","Break1" }) { Until(()=>Farthest==name); }
	}

	[Fact]
	public void BlocksComeFirstRandomThenLastOverTheSectionLength()
	{
		LevelSection section=scene.sections[1];
		section.sectionLength=3f;
		LevelBlock longBlock=Object.Instantiate(scene.plainBlock);
		// Mesh bounds 80 long on z make this block's BlockLength 80, as the expected names show.
		longBlock.GetComponent<MeshFilter>().sharedMesh=new Mesh { bounds=new Bounds(Vector3.zero,new Vector3(1f,1f,80f)) };
		section.blocks=new LevelBlock[] { longBlock };
		// A plain coloured block, its material without a texture, in the section that overrides it.
		longBlock.GetComponent<Renderer>().sharedMaterial=new Material();
		// A section with no blocks, under the same parent, must log an error at start-up instead
		// of generating.
		scene.sections[2].blocks=section.blocks;
		LevelSection empty=new GameObject("Empty").AddComponent<LevelSection>();
		empty.blocks=new LevelBlock[0];
		empty.transform.SetParent(section.transform.parent);
		Do("wait 0.02");
		section.StartSection();
		// With sectionLength 3, the expected sequence is the first block, three random blocks,
		// then the last block.
		string[] names=Enumerable.Range(0,5).Select(i=>section.GenerateBlock(0f)).Select(b=>b.name+" "+b.BlockLength).ToArray();
		Assert.Equal(new string[] { "SwitchIn 50","Plain 80","Plain 80","Plain 80","Break1 50" },names);
		// Section 1 puts its Grid texture on a material that had none; section 2's renderer is
		// inactive, hence the true argument, and keeps Stars.
		Assert.Equal("Grid",section.GetComponentsInChildren<Renderer>()[0].material.mainTexture.name);
		Assert.Equal("Stars",scene.sections[2].GetComponentsInChildren<Renderer>(true)[0].material.mainTexture.name);
		Assert.Contains("[error] No LevelBlock objects found in section Empty",Out);
	}

	[Fact]
	public void SteeringOnAComputerTurnsAtTheRampingSteerSpeed()
	{
		Do("wait 1","play","wait 1","steer 1 0.5");
		// Steering fully right for 0.5 seconds gives about 22°, less than a constant rate would,
		// since steer speed ramps up.
		Assert.InRange(Turn,20.0,24.0);
	}

	[Fact]
	public void SteeringOnAPhoneByTouchOrTilt()
	{
		// The first Scene argument picks the input mode for the rest of the test.
		scene=new Scene("touch",null);
		Do("wait 1","play","wait 1","steer -0.2 0.5");
		Assert.InRange(Turn,-24.0,-20.0);
		scene=new Scene("tilt",null);
		Do("wait 1","play","wait 1","steer 0.1 0.5");
		Assert.InRange(Turn,16.0,19.0);
	}

	[Fact]
	public void ABarrierEndsTheRun()
	{
		Crash();
		Assert.Contains("[sound] Explosion",Out);
		Assert.True(scene.screenFade.alpha>0.95f && !scene.hud.isActiveAndEnabled);
		// The first run's crash distance becomes the record.
		Assert.Equal(Distance,GameManager.RecordDistance);
		Do("wait 1.4");
		// At 1.4 seconds the camera is still shaken and music has stopped, but the restart screen
		// only shows by 1.6 seconds.
		Assert.True(scene.camera.localPosition.magnitude>0f && !scene.music.isPlaying && !Shown(2));
		Do("wait 0.2");
		Assert.True(Shown(2));
	}

	[Fact]
	public void ASectionBreakHoldsTheTunnelUntilCollected()
	{
		Do("wait 1","play");
		Until(()=>!Growing);
		Do("wait 0.5");
		Assert.Equal("Break1",Farthest);
		// Set away from its usual value so the check after collecting the break shows the
		// multiplier was changed to 2.
		scene.player.SpeedMultiplier=1.7f;
		Until(()=>Growing);
		Assert.Equal((2f,"Speed Up!"),(scene.player.SpeedMultiplier,Popup));
	}

	[Fact]
	public void ASwitchBlockTakesThePlayerOutsideAndReversesSteering()
	{
		Do("wait 1","play","wait 1");
		Until(()=>!scene.player.InsideTunnel);
		Assert.Equal(new Vector3(0f,12f,0f),scene.player.transform.localPosition);
		Assert.False(scene.camera.GetComponent<CameraLookAhead>().InsideTunnel);
		Do("steer 1 0.5");
		// Outside the tunnel the same steer right turns the other way.
		Assert.True(Turn<0f);
	}

	[Fact]
	public void TheCameraLooksAheadAlongTheBendAndShakesThenSettles()
	{
		Do("wait 1","play","wait 3");
		// Expected view target: 20 units ahead, moved by the bend at that z relative to the
		// camera's own offset.
		Vector3 at=scene.camera.position, target=at+20f*Vector3.forward;
		target=target+GameManager.LevelManager.CalcOffset(target.z)-GameManager.LevelManager.CameraOffset;
		Assert.True((scene.camera.rotation*Vector3.forward-(target-at).normalized).magnitude<0.001f);
		Camera.main.SendMessage("Shake",1f,SendMessageOptions.DontRequireReceiver);
		Do("wait 0.1");
		Assert.True(scene.camera.localPosition.magnitude>0f);
		Do("wait 5");
		Assert.True(scene.camera.localPosition.magnitude<0.01f);
	}

	[Fact]
	public void BeatingTheRecordIsShownOnceAndKeptAcrossRuns()
	{
		// Pausing with space and then going to the menu ends the first run; nothing is shown
		// because there was no record to beat.
		Do("wait 1","play","wait 3","space","menu","wait 1.5");
		float record=GameManager.RecordDistance;
		Assert.True(record>50f && Popup=="");
		Do("play");
		Until(()=>Popup=="New High Score!");
		Assert.True(Distance>record);
		Do("wait 1");
		Assert.EndsWith("NEW RECORD",scene.hud.GetComponent<Text>().text);
		float saved=GameManager.RecordDistance;
		// Quit then a new Scene on the same prefs file checks that the record was written and read
		// back.
		Application.Quit();
		scene=new Scene(null,prefs);
		Assert.Equal(saved,GameManager.RecordDistance);
	}

	[Fact]
	public void PauseStopsTimeAndResumeBringsItBack()
	{
		// The extra 0.6 seconds lets the pause take effect before distance is sampled.
		Do("wait 1","play","wait 2","space","wait 0.6");
		float at=Distance;
		Do("wait 1");
		Assert.Equal((0f,at,GameManager.GameState.Paused),(Time.timeScale,Distance,State));
		Assert.True(Shown(1) && !scene.music.isPlaying);
		Assert.Contains("[sound] Pause",Out);
		Do("resume","wait 1");
		Assert.True(State==GameManager.GameState.Playing && Distance>at && scene.music.isPlaying && !Shown(1));
	}

	[Fact]
	public void TheMainMenuComesBackFromTheRestartAndPauseMenus()
	{
		Crash();
		Do("wait 2","menu","wait 1");
		Assert.True(State==GameManager.GameState.InMenus && Shown(0) && !Shown(2));
		// Pause then menu; distance then keeps rising because the menu tunnel moves again.
		Do("play","wait 1","space","wait 0.5","menu","wait 1");
		float at=Distance;
		Do("wait 0.5");
		Assert.True(State==GameManager.GameState.InMenus && Shown(0) && !Shown(1) && Distance>at);
	}

	[Fact]
	public void WatchingARewardedAdvertRevivesThePlayer()
	{
		Crash();
		Do("wait 2","continue");
		// A revived run starts faster than a new run, which starts at 27 to 34.
		Assert.InRange(scene.player.Speed,43f,48f);
		Assert.True(scene.hud.isActiveAndEnabled && scene.music.isPlaying);
		Do("wait 1");
		Assert.True(State==GameManager.GameState.Playing && scene.screenFade.gameObject.activeSelf);
	}

	[Fact]
	public void AdvertsShowEveryFewRunsUnlessRemovedOrNotSetUp()
	{
		scene.gameManager.numRunsBetweenAdverts=2;
		Crash();
		Do("wait 2");
		Assert.DoesNotContain("[advert]",Out);
		// Runs 2 and 3 die again; AdFree is set after run 2, so only run 2 can show a video.
		for(int run=2; run<=3; run++)
		{
			Do("again","wait 1");
			Until(()=>State==GameManager.GameState.Dead);
			Do("wait 2");
			PlayerPrefs.SetInt("AdFree",1);
		}
		// Splitting on the marker and dropping the first part leaves one part per occurrence, so
		// Single means exactly one video.
		Assert.Single(Out.Split("[advert] video").Skip(1));
		Assert.Contains("trying to display ads but not going too!",Out);
		Assert.DoesNotContain("Counted Runs: 3",Out);
		Advertisement.isInitialized=false;
		scene=new Scene(null,null);
		Do("wait 0.02");
		Assert.Contains("[error] Unity Adverts set up is not complete",Out);
	}

	[Fact]
	public void RemovingAdsIsSavedAndASecondTimeIsARestore()
	{
		Do("wait 1");
		scene.gameManager.RemoveAds();
		// RemoveAds writes AdFree=1 into the prefs file at once; a second call reports a restore.
		Assert.True(Popup=="Ads Removed!" && File.ReadAllText(prefs).Contains("AdFree=1"));
		scene.gameManager.RemoveAds();
		Assert.Equal("Purchase Restored!",Popup);
	}

	[Fact]
	public void MoreGamesAndRateUsOpenTheirPages()
	{
		Do("wait 1","moregames","rate");
		Assert.Contains("[open] http://www.studio-games.example/more/",Out);
		Assert.Contains("[open] http://play.google.com/store/apps/details?id=com.example.tunnelgame",Out);
	}

	[Fact]
	public void AnInfoMessageFadesInStaysAndFadesOut()
	{
		Do("wait 0.02");
		GameManager.ShowInfo("Hello");
		CanvasGroup popup=scene.popup.GetComponent<CanvasGroup>();
		Do("wait 0.16");
		// 0.16 seconds into the fade-in, alpha is partway; after 2 more seconds it is held at 1,
		// and 0.5 seconds later it has faded to 0.
		Assert.InRange(popup.alpha,0.3f,0.7f);
		Do("wait 2");
		Assert.Equal(1f,popup.alpha);
		Do("wait 0.5");
		Assert.Equal(0f,popup.alpha);
	}

	[Fact]
	public void TheHudShowsTheRunsDistance()
	{
		Do("wait 1","play","wait 3");
		// Distance is truncated: 87.6 shows as "87m".
		Assert.Equal((int)Distance+"m",scene.hud.GetComponent<Text>().text);
	}

	[Fact]
	public void QuittingResetsTheShadersBendGlobals()
	{
		Do("wait 1","play","wait 2");
		Application.Quit();
		// After Quit, the bend globals are back to no offset, no bend and a frequency of 1.
		Assert.Equal((0f,0f,1f,Vector3.zero),(Shader.GetGlobalFloat("_ZOffset"),Shader.GetGlobalFloat("_Bend"),Shader.GetGlobalFloat("_BendFreq"),Shader.GetGlobalVector("_CameraOffset")));
	}

	[Fact]
	public void TweensStopWhenRemovedAndCallbacksMayAddTweens()
	{
		float a=0f, b=0f;
		// Tween a runs 0 to 1 over 1 second; removed after 0.2 seconds, it stays near 0.2, and its
		// completion callback never sets -1.
		Tween removed=SimpleTweener.AddTween<float>(()=>a,x=>a=x,1f,1f).OnCompleted(()=>a=-1f);
		// The first 0.1 second tween of b finishes within the 0.2 step, and its callback adds a
		// new tween while tweens are updating; the later second of running takes b to 3.
		SimpleTweener.AddTween<float>(()=>b,x=>b=x,1f,0.1f).OnCompleted(()=>SimpleTweener.AddTween<float>(()=>b,x=>b=x,3f,0.1f));
		Program.Run(0.2f);
		SimpleTweener.RemoveTween(removed);
		Program.Run(1f);
		Assert.InRange(a,0.19f,0.21f);
		Assert.Equal(3f,b);
	}

	[Fact]
	public void HidingAScreenInNoTimeHidesItAtOnce()
	{
		bool done=false;
		scene.screens[1].Show(0.3f,MenuScreen.TransitionDirection.Forward,null);
		// A zero-length hide completes and calls back at once, with no frame run, even straight
		// after a Show started.
		scene.screens[1].Hide(0f,MenuScreen.TransitionDirection.Back,()=>done=true);
		Assert.True(done && !Shown(1));
	}
}
