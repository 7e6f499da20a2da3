/*
 * Checks the ad, achievement and sign-in logic through the GameServices counters and lists, which
 * Play.Start resets on each run. Ad tests either drive whole games with the R key on Android, or
 * build their own AdsManager from an XML config written to a temp file. They step that manager
 * with Game, which loads an ad, shows it and runs one frame. Achievement tests set
 * GameController.gems or call AchievementKill and read back the reported ids. Sign-in tests click
 * buttons built in code. All of these share static state, so they depend on the assembly attribute
 * that turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Ads decisions, achievements and sign-in, on the services stand-in.
/// </summary>
public class ServicesTests {
	/// <summary>
	/// The id every Android ad load is expected to carry, compared against
	/// GameServices.loadedAdIds.
	/// </summary>
	const string ANDROID_AD = AdsManager.androidAdMobID;

	/// <summary>
	/// A new AdsManager that reads the given config through a file:// URL, as the start's does,
	/// once its coroutine has run. The game is paused so it makes no ad calls of its own.
	/// </summary>
	static AdsManager Ads(string configBody) {
		Play.gc.paused = true;
		// A fresh file name per call keeps the configs of several managers in one test apart.
		string file = Path.Combine(Path.GetTempPath(), "ads-" + Guid.NewGuid() + ".xml");
		File.WriteAllText(file, "<ads>" + configBody + "</ads>");
		// Clearing the singleton lets the new manager take it. The object stays inactive until
		// adsConfigURL is set, so the component does not start before the URL points at the temp
		// file.
		AdsManager.instance = null;
		GameObject go = new GameObject("ads");
		go.SetActive(false);
		AdsManager ads = go.AddComponent<AdsManager>();
		ads.adsConfigURL = "file://" + file;
		go.SetActive(true);
		// Two frames let the config-reading coroutine finish, and callers assume the config is
		// applied once this returns.
		Engine.Frames(2);
		return ads;
	}

	/// <summary>
	/// One ended game: the ad is loaded if the manager wants one, then shown if due.
	/// </summary>
	static int Game(AdsManager ads) {
		ads.LoadAd();
		ads.DisplayAd();
		// The frame lets a shown ad reach GameServices.adsShown. The value returned is the running
		// total, not the count for this one game, so callers compare successive values.
		Engine.Frame();
		return GameServices.adsShown;
	}

	[Fact]
	public void GameBasedAdsFromTheShippedConfigFollowTheThirdResetAndEveryThirdAfter() {
		Play.Start(platform: RuntimePlatform.Android);
		List<int> shown = new List<int>();
		// Each R press restarts the game. The wait for the transition to clear gives one sample of
		// the total per ended game.
		for (int i = 0; i < 9; i++) {
			Play.Press(KeyCode.R);
			Assert.True(Play.Until(() => TransitionCanvas.current == null));
			shown.Add(GameServices.adsShown);
		}
		// With the shipped config the third game shows the first ad and every third game after
		// adds one: 0, 0, 1, then 1, 1, 2, then 2, 2, 3.
		Assert.Equal(new[] { 0, 0, 1, 1, 1, 2, 2, 2, 3 }, shown);
		// Three shows come from three loads, all under the Android ad id.
		Assert.Equal(new[] { ANDROID_AD, ANDROID_AD, ANDROID_AD }, GameServices.loadedAdIds);
	}

	[Fact]
	public void TimeBasedAdsWaitForTheStartSecondsThenForTheFrequency() {
		Play.Start(platform: RuntimePlatform.Android);
		// A start of 3600 seconds puts the first ad an hour away, so nothing may load or show yet.
		AdsManager late = Ads("<config><mode>time</mode><start>3600</start><frequency>0</frequency></config>");
		// Loading by hand isolates the timing gate: DisplayAd must still refuse, though an ad is
		// ready.
		GameServices.LoadAd("any");
		Assert.False(late.CouldLoad());
		late.DisplayAd();
		Engine.Frame();
		Assert.Equal(0, GameServices.adsShown);

		AdsManager ads = Ads("<config><mode>time</mode><start>0</start><frequency>3600</frequency></config>");
		// The one-second wait moves the manager past its zero-second start before it is asked.
		Thread.Sleep(1000);
		Assert.True(ads.CouldLoad());
		Assert.Equal(1, Game(ads));
		// The next ad is an hour away, whatever the games played.
		Assert.False(ads.CouldLoad());
		// Even with an ad loaded by hand, the hour-long frequency holds the count at one.
		GameServices.LoadAd("any");
		ads.DisplayAd();
		Engine.Frame();
		Assert.Equal(1, GameServices.adsShown);
	}

	[Fact]
	public void RemovedOrDisabledAdsAreNeitherLoadedNorShown() {
		Play.Start(platform: RuntimePlatform.Android);
		string everyGame = "<mode>game</mode><start>0</start><frequency>1</frequency>";
		AdsManager ads = Ads("<config>" + everyGame + "</config>");
		Assert.True(ads.CouldLoad());
		// The preference is set after the manager was built, and it still blocks loading, so the
		// removal is read when asked, not only at startup.
		PlayerPrefs.SetString("AdsRemoved", "true");
		Assert.True(ads.AreAdsRemoved());
		Assert.False(ads.CouldLoad());
		Assert.Equal(0, Game(ads));
		// A hand-loaded ad is not shown either, and the manager loads nothing itself, so the only
		// id logged is this one.
		GameServices.LoadAd("any");
		Assert.Equal(0, Game(ads));
		Assert.Equal(new[] { "any" }, GameServices.loadedAdIds);

		PlayerPrefs.DeleteKey("AdsRemoved");
		// Setting enabled to false in the config counts as removed ads, and such a manager does
		// not make the game wait for an ad.
		AdsManager off = Ads("<config>" + everyGame + "<enabled>false</enabled></config>");
		Assert.True(off.AreAdsRemoved());
		Assert.Equal(0, Game(off));
		Assert.False(off.ShouldWaitForAds());
	}

	[Fact]
	public void AdsConfigSkipsOtherPlatformsTakesTheLatestSessionKeyAndHoldsTheWaitForHalfASecond() {
		Play.Start(platform: RuntimePlatform.Android);
		// The start's own manager reports session 0 from the shipped config.
		Assert.Equal(0, AdsManager.instance.GetCurrentSession());
		AdsManager ads = Ads(
			"<config platform='ios'><enabled>false</enabled></config>" +
			"<config platform='android'><mode>game</mode>" +
			"<start session='0'>5</start><start session='1'>0</start><start session='2'>7</start>" +
			"<frequency>2</frequency><forceCrossPromotion>true</forceCrossPromotion></config>");
		// The ios block is skipped. With session 1, the start keyed to session 1, which is zero,
		// applies, so the first ad is due at once.
		Assert.Equal(1, ads.GetCurrentSession());
		Assert.True(ads.forceCrossPromotion);
		Assert.False(ads.AreAdsRemoved());

		ads.LoadAd();
		Assert.Equal(new[] { ANDROID_AD }, GameServices.loadedAdIds);
		ads.DisplayAd();
		// ShouldWaitForAds stays true from DisplayAd through the frame the ad shows, and a while
		// after; the loop bounds that wait at 30 frames.
		Assert.True(ads.ShouldWaitForAds());
		Engine.Frame();
		Assert.Equal(1, GameServices.adsShown);
		Assert.True(ads.ShouldWaitForAds());
		Assert.True(Play.Until(() => !ads.ShouldWaitForAds(), 30));

		List<int> shown = new List<int>();
		for (int i = 0; i < 4; i++) {
			shown.Add(Game(ads));
		}
		// With frequency 2 every second game shows one: from the one already shown, the totals run
		// 1, 2, 2, 3.
		Assert.Equal(new[] { 1, 2, 2, 3 }, shown);
		// Loads follow the same rhythm: the first load plus two more makes three.
		Assert.Equal(3, GameServices.loadedAdIds.Count);

		// The delay before an ad reads the same where the locale writes a decimal comma.
		CultureInfo locale = CultureInfo.CurrentCulture;
		// German formatting writes one half as 0,5, so this checks that the delay attribute reads
		// the same under that culture. The finally restores the culture for later tests.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			AdsManager delayed = Ads("<config><display delay='0.5'>onRestart</display><start>0</start><frequency>1</frequency></config>");
			int before = Game(delayed);
			// The ad arrives some frames after Game returns, because of the half-second delay.
			Assert.True(Play.Until(() => GameServices.adsShown > before, 20));
		} finally {
			CultureInfo.CurrentCulture = locale;
		}
	}

	[Fact]
	public void AnAchievementIsReportedOnceUnderItsGoogleIdOnAndroid() {
		Play.Start(platform: RuntimePlatform.Android);
		Assert.True(Map.totalGems > 30 && Map.totalGems < 40);
		GameController.gems = 25;
		GameController.gems = 30;
		// Crossing 25 reports the gems-25 achievement once, and going on to 30 adds nothing.
		Assert.Equal(new[] { "GOOGLE_ACHIEVEMENT_ID_GEMS_25" }, GameServices.reportedAchievements);

		// Unlocks last the whole run, across new games.
		Play.Press(KeyCode.R);
		Assert.True(Play.Until(() => TransitionCanvas.current == null));
		GameController.gems = 40;
		GameController.gems = 50;
		// After the restart the earlier unlock is not reported again, and crossing 50 adds only
		// the new id.
		Assert.Equal(new[] { "GOOGLE_ACHIEVEMENT_ID_GEMS_25", "GOOGLE_ACHIEVEMENT_ID_GEMS_50" }, GameServices.reportedAchievements);
	}

	[Fact]
	public void KillsCountPerSessionAndUnlockAtTheTenthOfAKind() {
		Play.Start(platform: RuntimePlatform.Android);
		Chunk chunk = Map.chunkList[0];
		// Two entity tiles made directly in the first chunk give AchievementKill a BatA kind and a
		// ShooterA kind to count.
		Tile bat = new Tile("BatA", new Pos(0, -40), "entity", chunk);
		Tile shooter = new Tile("ShooterA", new Pos(2, -40), "entity", chunk);
		for (int i = 0; i < 9; i++) {
			Play.gc.AchievementKill(shooter);
		}
		for (int i = 0; i < 20; i++) {
			Play.gc.AchievementKill(bat);
		}
		// Nine shooter kills stay below the tenth-kill unlock, while twenty bat kills report the
		// bats achievement only once.
		Assert.Equal(new[] { "GOOGLE_ACHIEVEMENT_ID_BATS" }, GameServices.reportedAchievements);

		// A new game starts the session counts again.
		Play.Press(KeyCode.R);
		Assert.True(Play.Until(() => TransitionCanvas.current == null));
		// The shooter count restarts with the new game, so the nine earlier kills do not carry
		// over; ten more in this session unlock it.
		Play.gc.AchievementKill(shooter);
		Assert.Single(GameServices.reportedAchievements);
		for (int i = 0; i < 9; i++) {
			Play.gc.AchievementKill(shooter);
		}
		Assert.Equal("GOOGLE_ACHIEVEMENT_ID_SHOOTERS", GameServices.reportedAchievements[1]);

		// Off Android the ids are the iOS ones.
		Play.Start();
		Achievements.Unlock(Achievements.ID.ENDING);
		Assert.Equal(new[] { "com.ralnozo.hopswap.ending" }, GameServices.reportedAchievements);
	}

	static Button NewButton(string name) {
		GameObject go = new GameObject(name);
		// The Image is what toggle.image returns when the hidden-button test checks it.
		go.AddComponent<Image>();
		return go.AddComponent<Button>();
	}

	[Fact]
	public void SignInToggleSignsOutAndBackIn() {
		Play.Start(platform: RuntimePlatform.Android);
		// The launch signs in.
		Assert.True(GameServices.signedIn);
		Assert.Equal(1, GameServices.signInRequests);
		Button toggle = NewButton("signIn");
		InitGame.InitGoogleServicesButton(toggle);
		// Each click flips the sign-in state, and signing back in counts as a second request after
		// the one made at launch.
		Assert.True(Engine.Click(toggle));
		Assert.False(GameServices.signedIn);
		Assert.True(Engine.Click(toggle));
		Assert.True(GameServices.signedIn);
		Assert.Equal(2, GameServices.signInRequests);
		Assert.True(GooglePlaySignInListener.sessionSignIn);
	}

	[Fact]
	public void OffAndroidTheSignInButtonIsHiddenAndNothingSignsIn() {
		Play.Start(platform: RuntimePlatform.IPhonePlayer);
		Assert.Equal(0, GameServices.signInRequests);
		Button toggle = NewButton("signIn");
		InitGame.InitGoogleServicesButton(toggle);
		// Off Android both the button and its image are disabled, and clicking a disabled button
		// does nothing.
		Assert.False(toggle.enabled);
		Assert.False(toggle.image.enabled);
		Assert.False(Engine.Click(toggle));
		Assert.False(GameServices.signedIn);
	}

	[Fact]
	public void AchievementsButtonShowsAchievementsWhenSignedInAndElseStartsTheSignIn() {
		Play.Start(platform: RuntimePlatform.Android);
		Button button = NewButton("achievements");
		button.gameObject.AddComponent<AchievementsButton>();
		// One frame lets AchievementsButton attach to the button before the first click.
		Engine.Frame();
		Assert.True(Engine.Click(button));
		Assert.Equal(1, GameServices.achievementsShown);

		// After a forced sign-out, a click starts a sign-in instead of showing achievements, and
		// the next click shows them.
		GameServices.ForceSignOut();
		Assert.True(Engine.Click(button));
		Assert.Equal(1, GameServices.achievementsShown);
		Assert.True(GameServices.signedIn);
		Assert.Equal(2, GameServices.signInRequests);
		Assert.True(Engine.Click(button));
		Assert.Equal(2, GameServices.achievementsShown);
	}
}
