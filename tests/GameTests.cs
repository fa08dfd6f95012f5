/*
 * Drives the game end to end through Host text commands and checks what it leaves behind. xUnit
 * builds a new GameTests for each test, so the constructor resets the static game flags, saved
 * preferences, purchases and sign-in refusal, redirects the console and starts the host before
 * each test runs. Play then feeds commands in order. Checks read components found by object name,
 * prefixes of the entries in Engine.drawn, and captured console text. Parallel runs are switched
 * off for the assembly because the console and the game state are static, so parallel tests would
 * see each other's changes.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the example does, on fresh app state, and plays it with the example's commands.
public class GameTests
{
	readonly StringWriter output = new StringWriter();

	/// <summary>
	/// The console is redirected before Host.Start, so output from the first scene's start is
	/// captured as well.
	/// </summary>
	public GameTests()
	{
		GameVars.removeAds = GameVars.unlockAllLevels = GameVars.isLoggedIn = GameVars.closeBtnClicked = false;
		GameVars.timesFailed = 0;
		PlayerPrefs.DeleteAll();
		GoogleIAB.bought.Clear();
		Social.refuseSignIn = false;
		Console.SetOut(output);
		Host.Start();
	}

	void Play(params string[] commands)
	{
		foreach (string command in commands) Host.Run(command);
	}

	/// <summary>
	/// GameObject.Find gives null for a missing object, so a wrong name throws a
	/// NullReferenceException here rather than returning null.
	/// </summary>
	static T Get<T>(string name) where T : Component => (T)GameObject.Find(name).GetComponent(typeof(T));

	/// <summary>
	/// Matches by prefix, so the check passes when any drawn entry starts with the text, including
	/// longer entries.
	/// </summary>
	static bool Shows(string what) => Engine.drawn.Exists(d => d.StartsWith(what));

	/// <summary>
	/// Clearing the builder after reading means each call returns only what was written since the
	/// previous call. Tests call it to discard earlier output before they check that something is
	/// absent.
	/// </summary>
	string TakeOutput()
	{
		string text = output.ToString();
		output.GetStringBuilder().Clear();
		return text;
	}

	/// <summary>
	/// The object is looked up again on each access, so after a level reload this returns the new
	/// scene's component rather than the old one.
	/// </summary>
	static ingameGUI Level => Get<ingameGUI>("GUI");

	static Bus_Script Tractor => Get<Bus_Script>("Tractor");

	[Fact]
	public void StartShowsTheLevelButtons()
	{
		Play("tap 520 100");
		Assert.Null(GameObject.Find("MainMenu"));
		Assert.NotNull(GameObject.Find("LevelButtons"));
	}

	[Fact]
	public void RateOpensTheStorePage()
	{
		Play("tap 760 100");
		Assert.Contains("Open URL: market://details?id=com.zalmeren.tractorloadersimulator", TakeOutput());
	}

	[Fact]
	public void RefusedSignInIsRememberedAndTheButtonSignsIn()
	{
		GameVars.isLoggedIn = false;
		Social.refuseSignIn = true;
		Play("load mainMenu");
		// A refused sign-in stores 1 under socialSignIn, and the second load then makes no sign-in
		// attempt.
		Assert.Equal(1, PlayerPrefs.GetInt("socialSignIn"));
		TakeOutput();
		Play("load mainMenu");
		Assert.DoesNotContain("sign-in", TakeOutput());
		// Clearing the flag by hand tests the button at 110,660 on its own. A refusal made through
		// the button sets the flag again.
		PlayerPrefs.SetInt("socialSignIn", 0);
		Play("tap 110 660");
		Assert.Equal(1, PlayerPrefs.GetInt("socialSignIn"));
		Social.refuseSignIn = false;
		// With sign-in allowed, the same button logs in and clears the flag. Once logged in, a
		// third tap shows the leaderboards instead.
		Play("tap 110 660");
		Assert.True(GameVars.isLoggedIn);
		Assert.Equal(0, PlayerPrefs.GetInt("socialSignIn"));
		Play("tap 110 660");
		Assert.Contains("Social: leaderboards shown", TakeOutput());
	}

	[Fact]
	public void PurchasesUnlockOnlyWhenPaid()
	{
		Play("tap 1170 660");
		Assert.Contains("purchase of remove_ads asked: not paid", TakeOutput());
		Assert.False(GameVars.removeAds);
		// A product id in GoogleIAB.bought counts as paid, so the next purchase of it succeeds.
		GoogleIAB.bought.Add("unlock_all_levels");
		Play("tap 1170 567");
		Assert.True(GameVars.unlockAllLevels);
		Assert.Equal(1, PlayerPrefs.GetInt("Level 15"));
		GoogleIAB.bought.Add("remove_ads");
		// The removed ads are only picked up when the main menu loads again, which also hides its
		// button.
		Play("load mainMenu");
		Assert.True(GameVars.removeAds);
		Assert.False(Shows("button removeAdsBtn"));
	}

	[Fact]
	public void PartnerIconOpensItsPageAndTheCrossClosesIt()
	{
		Play("tap 640 400");
		Assert.Contains("com.zalmeren.tractorparkingsimulator3d", TakeOutput());
		Assert.False(Shows("button partnerIcon"));
		// The flag is reset first, so the assertion below shows that the cross tap set it.
		GameVars.closeBtnClicked = false;
		Play("tap 985 695");
		Assert.True(GameVars.closeBtnClicked);
		Assert.DoesNotContain("Open URL", TakeOutput());
	}

	[Fact]
	public void GasPedalDrivesTheFrontWheels()
	{
		// At 300 rpm the gas pedal gives 150 torque to the front wheels only. Four-wheel drive
		// adds the back wheels, and lifting the finger drops the torque to zero.
		Play("load Level 0", "hold 1210 120", "rpm 300", "wait 0.1");
		Assert.Equal(150, Tractor.FrontLeftWheel.motorTorque);
		Assert.Equal(0, Tractor.BackLeftWheel.motorTorque);
		Assert.True(Get<Rigidbody>("Tractor").drag > 0.7f);
		Play("set GUI FourwdOn true", "wait 0.1");
		Assert.Equal(150, Tractor.BackRightWheel.motorTorque);
		Play("lift", "wait 0.1");
		Assert.Equal(0, Tractor.FrontRightWheel.motorTorque);
	}

	[Fact]
	public void GearsShiftUpToTheTopAndBackDown()
	{
		// 2000 rpm reaches gear 3 within 0.1 seconds, and 300 rpm brings it back to gear 0.
		Play("load Level 0", "rpm 2000", "wait 0.1");
		Assert.Equal(3, Tractor.CurrentGear);
		Play("rpm 300", "wait 0.1");
		Assert.Equal(0, Tractor.CurrentGear);
	}

	[Fact]
	public void SteeringWheelKeepsItsTurnAcrossTheSeamBothWays()
	{
		// Precision 1 rounds both values to one decimal. -20/360 is about -0.056, which rounds to
		// -0.1, so the turn must lie roughly between -0.15 and -0.05. The later zero allows -0.05
		// to 0.05.
		Play("load Level 0", "wait 0.2", "hold 657 258", "wait 0.1", "hold 623 258", "wait 0.1");
		Assert.Equal(-20 / 360f, Get<TouchSteering>("SteeringWheel").normalizedTurn, 1);
		Play("hold 657 258", "wait 0.1");
		Assert.Equal(0, Get<TouchSteering>("SteeringWheel").normalizedTurn, 1);
	}

	[Fact]
	public void SteeringWheelSteersSpringsBackAndIgnoresItsCentre()
	{
		Play("load Level 0", "wait 0.2", "drag 638 260 638 60", "wait 0.04");
		Assert.True(Tractor.FrontLeftWheel.steerAngle < -22);
		Assert.Equal(1, Tractor.BackRightWheel.sidewaysFriction.stiffness);
		// 640,160 is the midpoint of the drag's path. A hold there is expected to be ignored, so
		// the turn kept from the drag stays below -0.4.
		Play("hold 640 160", "wait 0.5");
		Assert.True(Get<TouchSteering>("SteeringWheel").normalizedTurn < -0.4f);
		Play("lift", "wait 2");
		Assert.Equal(0, Get<TouchSteering>("SteeringWheel").normalizedTurn);
		Assert.Equal(100, Tractor.FrontLeftWheel.sidewaysFriction.stiffness);
	}

	[Fact]
	public void GuiSteeringWheelTurnsWhileHeld()
	{
		Play("load Level 0", "hold 310 170", "hold 160 320");
		Assert.Equal(-0.99f, Get<steeringwheel>("GUISteeringWheel").turnAngle);
		Assert.True(Shows("label True") && Shows("texture texture at 160,170 turned 3.6"));
		// The tap is a second touch while the first finger still holds the wheel. It must leave
		// the turn at -0.99.
		Play("tap 1000 600");
		Assert.Equal(-0.99f, Get<steeringwheel>("GUISteeringWheel").turnAngle);
		Play("lift");
		Assert.Equal(0, Get<steeringwheel>("GUISteeringWheel").turnAngle);
		// A small turn across the left side, where the arctangent wraps.
		Play("hold 20 160", "hold 20 180");
		Assert.InRange(Get<steeringwheel>("GUISteeringWheel").turnAngle, 0.3f, 0.4f);
	}

	[Fact]
	public void DragOffTheControlsOrbitsTheCameraWithinItsHeights()
	{
		// The first two drags start on controls and must not move the camera. The drag from
		// 900,500 swings the camera past x = -6, and the long up-and-back drags check that its
		// height stays between minY and maxY.
		Play("load Level 0", "drag 1200 100 1160 150", "drag 640 160 700 200");
		Transform camera = GameObject.Find("MainCamera").transform;
		Assert.Equal(0, camera.position.x, 3);
		Play("drag 900 500 1000 500");
		Assert.True(camera.position.x < -6);
		Play("drag 900 100 900 700", "drag 900 700 900 100");
		var orbit = Get<TouchRotateAroundTransform>("MainCamera");
		Assert.InRange(camera.position.y, orbit.minY, orbit.maxY);
	}

	[Fact]
	public void CameraButtonCyclesTheCameras()
	{
		// Each tap on 1230,670 enables the next camera and disables the current one: main, then
		// fork, then head, then main again.
		Play("load Level 0", "tap 1230 670");
		Assert.True(Level.forkCamera.enabled && !Level.mainCamera.enabled);
		Play("tap 1230 670");
		Assert.True(Level.headCamera.enabled && !Level.forkCamera.enabled);
		Play("tap 1230 670");
		Assert.True(Level.mainCamera.enabled && !Level.headCamera.enabled);
	}

	/// <summary>
	/// yaw is the tractor's heading in degrees and z its position at x = 20. Without the exception,
	/// 90 and 270 park and 180 does not. With the exception, 50 parks and 90 does not. At z = 30
	/// the tractor is off the place.
	/// </summary>
	[Theory]
	[InlineData(false, 90, 20, true)]
	[InlineData(false, 270, 20, true)]
	[InlineData(false, 180, 20, false)]
	[InlineData(false, 90, 30, false)]
	[InlineData(true, 50, 20, true)]
	[InlineData(true, 90, 20, false)]
	public void ParkingNeedsThePlaceAndAYawWindow(bool exception, int yaw, int z, bool parked)
	{
		Play("load Level 0", "set ParkingPlace exception " + exception, $"move Tractor 20 0 {z} {yaw}", "wait 0.1");
		Assert.Equal(parked, Level.parked);
		Assert.Equal(parked, Shows("label WELL DONE!"));
	}

	[Fact]
	public void DeliveredPalletsCountAndAllOfThemWin()
	{
		// Pallet1 moves in and out before the wait, so only its last position counts. At x = -22
		// it is not counted, and the count stays 0. At x = -20 it counts as one.
		Play("load Level 0", "move Pallet1 -22 0.5 20", "move Pallet1 -10 0.5 5", "move Pallet1 -22 0.5 20", "wait 0.1");
		Assert.True(Shows("label Pallets delivered: 0 of 2"));
		Play("move Pallet1 -20 0.5 20", "wait 0.1");
		Assert.True(Shows("label Pallets delivered: 1 of 2"));
		Assert.False(Level.parked);
		Play("move Pallet2 -20 0.5 20", "wait 0.1");
		Assert.True(Level.parked && Shows("label WELL DONE!"));
	}

	[Fact]
	public void BaleInTheLoaderIsJoined()
	{
		Play("load Level 0", "move Bale 0 1 3.5");
		var joint = Get<CharacterJoint>("Loader");
		Assert.Same(Get<Rigidbody>("Bale"), joint.connectedBody);
	}

	[Fact]
	public void CrashFailsTheLevelAndItsButtonsLoad()
	{
		// Moving the tractor to z = -14 is a crash. 689,268 reloads the same level with the
		// failure cleared, and 571,268 returns to the main menu.
		Play("load Level 0", "wait 0.1");
		Assert.False(Level.hittedSomething);
		Play("move Tractor 0 0 -14", "wait 0.1");
		Assert.True(Shows("label YOU FAILED!"));
		Assert.Equal(0, Time.timeScale);
		Assert.True(Get<AudioSource>("midPoint").mute);
		Play("tap 689 268", "wait 0.1");
		Assert.Equal("Level 0", Application.loadedLevelName);
		Assert.False(Level.hittedSomething || Get<AudioSource>("midPoint").mute);
		Play("move Tractor 0 0 -14", "tap 571 268", "wait 0.1");
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void RunningOutOfTimeFails()
	{
		Play("load Level 0", "set GUI limitSeconds 2", "wait 1");
		Assert.Equal(1, Level.secOver.leftSeconds);
		Play("wait 1.1");
		Assert.True(Level.outOfTime && Shows("label YOU FAILED!"));
	}

	[Fact]
	public void EveryThirdFailureShowsAnAdUnlessAdsAreRemoved()
	{
		Play("load Level 0");
		for (int i = 0; i < 3; i++)
		{
			Play("move Tractor 0 0 -14", "wait 0.1");
			Assert.Equal(i == 2, TakeOutput().Contains("Chartboost: interstitial shown"));
			Play("tap 689 268", "wait 0.1");
		}
		GameVars.removeAds = true;
		// Earlier output is discarded first, so the ad already shown does not count against the
		// ads-removed runs.
		TakeOutput();
		for (int i = 0; i < 3; i++) Play("move Tractor 0 0 -14", "wait 0.1", "tap 689 268", "wait 0.1");
		Assert.DoesNotContain("interstitial", TakeOutput());
	}

	[Fact]
	public void WinningUnlocksKeepsTheTimeAndReportsIt()
	{
		Play("load Level 1", "move Tractor 20 0 20 90", "wait 0.1");
		string reported = TakeOutput();
		Assert.Contains("AdMob: interstitial shown", reported);
		Assert.Contains($"score {Level.secOver.leftSeconds} reported to LEADERBOARD_ID_LEVEL_1", reported);
		Assert.Contains("achievement ACHIEVEMENT_ID_LEVEL_1 at 100", reported);
		Assert.Equal(1, PlayerPrefs.GetInt("Level 2"));
		Assert.Equal(Level.secOver.leftSeconds, PlayerPrefs.GetInt("Level 1 time"));
		Play("tap 757 268");
		Assert.Equal("Level 2", Application.loadedLevelName);
		PlayerPrefs.SetInt("Level 0 time", 40);
		// With 40 stored for Level 0, winning Level 15 reports 280 to the total-time leaderboard.
		Play("load Level 15", "move Tractor 20 0 20 270", "wait 0.1");
		Assert.Contains("score 280 reported to LEADERBOARD_ID_TOTAL_TIME", TakeOutput());
	}

	[Theory]
	[InlineData(40)]
	[InlineData(200)]
	public void BestTimeKeepsTheSmaller(int stored)
	{
		PlayerPrefs.SetInt("Level 0 time", stored);
		Play("load Level 0", "move Tractor 20 0 20 90", "wait 0.1");
		int best = Math.Min(stored, Level.secOver.leftSeconds);
		Assert.Equal(best, PlayerPrefs.GetInt("Level 0 time"));
		Assert.True(Shows($"label Best time: {best} seconds!"));
	}

	[Fact]
	public void SignedOutLevelKeepsItsLeaderboardIdAndReportsNothing()
	{
		GameVars.isLoggedIn = false;
		TakeOutput();
		Play("load Level 3", "move Tractor 20 0 20 90", "wait 0.1");
		Assert.Null(Level.leaderBoardID);
		Assert.DoesNotContain("Social", TakeOutput());
	}

	[Fact]
	public void PauseShowsItsPopup()
	{
		// Setting GUI's pauze field directly opens the paused popup. Its button at 571,268 leads
		// to the main menu, the same as on the failed popup.
		Play("load Level 0", "set GUI pauze true", "wait 0.1");
		Assert.True(Shows("label PAUSED") && Get<AudioSource>("midPoint").mute);
		Play("tap 571 268", "wait 0.1");
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void HintCountsDownAndGoes()
	{
		Play("load Level 0");
		// The hint starts with a five-second count, and its object is gone after 5.1 seconds.
		Assert.Equal(" (5)", Get<GUIText>("HintText").text);
		Play("wait 5.1");
		Assert.Null(GameObject.Find("Hint"));
	}

	[Fact]
	public void AnimationPlaysAtTheSetSpeed()
	{
		Play("load Level 0");
		Assert.Equal(0.5f, Get<Animation>("Sign")["UpDownAnimation"].speed);
	}
}
