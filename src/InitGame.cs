/*
 * Sets up the game's platform-wide services. Go maps Application.platform to ANDROID, IOS, or WEB
 * for anything else, and picks the matching leaderboard ids. It runs CameraControl.Init on every
 * call and the rest only on the first call: achievements, rotations, RNG, sound, scores, chunk
 * data, frame pacing and the transition prefab. On mobile it also fetches in-app products, handles
 * Google Play sign-in on Android and starts analytics. The other methods wire an Android-only
 * sign-in toggle button and load at most one ad per session.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InitGame
{
	public static string GOOGLE_LEADERBOARD = "XXX";
	public static string IOS_LEADERBOARD = "XXX";
	public static string GOOGLE_PAID_LEADERBOARD = "XXX";
	public static string IOS_PAID_LEADERBOARD = "XXX";
	public static string WEB_LEADERBOARD = "XXX";
	public static string LEADERBOARD_ID = string.Empty;
	public static string LEADERBOARD_PAID_ID = string.Empty;
	public const int TIME_UNIT = 60;
	
	public static Vector2 WEB_SIZE =  new Vector2(1136, 640); 
	public enum Platform { IOS, ANDROID, WEB };

	private static Platform _platform = Platform.IOS;
	public static Platform platform { get { return _platform; } }
	public static bool initialized = false;
	public static bool loadedAds = false;

	public static bool servicesAvailable = false;

	static UnityAction bg;

	public static void Go(GameObject transitionPrefab)
	{
		switch(Application.platform)
		{
			case RuntimePlatform.Android: 
				_platform = Platform.ANDROID; 
				LEADERBOARD_ID = GOOGLE_LEADERBOARD;
				LEADERBOARD_PAID_ID = GOOGLE_PAID_LEADERBOARD;
				break;
			
			case RuntimePlatform.IPhonePlayer:
				_platform = Platform.IOS; 
				LEADERBOARD_ID = IOS_LEADERBOARD;
				LEADERBOARD_PAID_ID = IOS_PAID_LEADERBOARD;
				break;
			
			default: _platform = Platform.WEB; break;
		}



		CameraControl.Init();
		// Everything before this guard repeats on every call; everything after runs once per
		// application run.
		if (initialized) return;
		Achievements.Init();
		Tile.InitRotationConstants();
		initialized = true;
		Rng.Init();
		SoundManager.Init();
		// Scores are loaded here, before any game code reads GameController.gems.
		GameController.InitScores();
		Application.runInBackground = false; // pause when tabbing out
		Map.PreprocessChunks();
		QualitySettings.vSyncCount = 2;
		Application.targetFrameRate = 30;
		TransitionCanvas.prefab = transitionPrefab;
		if (GameCenterSingleton.Instance == null) {
		}
		if (platform == Platform.ANDROID || platform == Platform.IOS)
		{
			servicesAvailable = true;
			
			#region addball
				//allows you to continue attempt to remove ads after purchase

				string[] removeAdsStr = new string[] {"com.ralnozo.hopswap.removeads"};

				GameServices.FetchInAppProducts(removeAdsStr); 
			#endregion
			
			//Google Services Call includes script initialization, and sign in
			if (platform == Platform.ANDROID)
			{
				GooglePlaySignInListener.Init();

				// Signs in when the listener allows it and records the session sign-in; otherwise
				// it only queries the current sign-in state.
				if (GooglePlaySignInListener.CanSignInUser())
				{
					GameServices.GooglePlayServicesUserSignIn();
					GooglePlaySignInListener.sessionSignIn = true;
				}
				else
				{
					GameServices.IsPlayerSignedIn();
				}
			}
			GameServices.StartGoogleAnalytics("UA-XXXXXXX-X");
		}
	}

	public static void InitGoogleServicesButton(Button b)
	{
		// Off Android the button is disabled and its image hidden; on Android a click toggles
		// sign-in.
		if (platform != Platform.ANDROID) 
		{
			b.enabled = false;
			b.image.enabled = false;
		}
		else
		{
			 b.onClick.AddListener(delegate() {
	            ToggleGoogleSignIn();
	        });
		}
	}

	public static void ToggleGoogleSignIn()
	{
		UnityEngine.Debug.Log("TOGGLE GOOGLE SIGN IN");

		if (GameServices.IsPlayerSignedIn())
		{
			GameServices.ForceSignOut();
			UnityEngine.Debug.Log("SIGN OUT");
		}
		else
		{
			GooglePlaySignInListener.SignIn();
			UnityEngine.Debug.Log("SIGN IN");
		}
	}

	public static void LoadAds()
	{
		// The flag is set before loading, so any later call returns at once.
		if (loadedAds) return; // done one ad per session
		loadedAds = true;

		if (platform == Platform.ANDROID)
		{
			GameServices.LoadAd ("YOUR_ANDROID_AD_UNIT_ID");
		}
		//Apple
		else if (platform == Platform.IOS)
		{
			GameServices.LoadAd ("YOUR_IOS_AD_UNIT_ID");
		}
	}
}
