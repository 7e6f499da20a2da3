// Stand-in for the store, sign-in, ads, achievements and analytics services plug-in (the global
// static class GameServices). Nothing leaves the machine: each call is recorded here for tests to
// read. The store answers unpaid (it never sets "AdsRemoved" and reports no purchase); sign-in and
// ad loading are local flags.
using System.Collections.Generic;

public static class GameServices {
	// Achievements
	public static List<string> reportedAchievements = new List<string>();
	public static int achievementsShown = 0;

	// Sign-in
	public static bool signedIn = false;
	public static int signInRequests = 0;

	// Ads
	public static List<string> loadedAdIds = new List<string>();
	public static bool adLoaded = false;
	public static int adsShown = 0;
	public static bool appleAds = false;

	// Store
	public static List<string> fetchedProducts = new List<string>();

	// Analytics
	public static string analyticsId = null;
	public static List<string> screenViews = new List<string>();

	/// <summary>
	/// Clears every record and flag, as on a fresh install.
	/// </summary>
	public static void Reset() {
		reportedAchievements.Clear();
		achievementsShown = 0;
		signedIn = false;
		signInRequests = 0;
		loadedAdIds.Clear();
		adLoaded = false;
		adsShown = 0;
		appleAds = false;
		fetchedProducts.Clear();
		analyticsId = null;
		screenViews.Clear();
	}

	public static void ReportAchievement(string id) {
		reportedAchievements.Add(id);
	}

	public static void ShowAchievements() {
		achievementsShown++;
	}

	public static void GooglePlayServicesUserSignIn() {
		signInRequests++;
		signedIn = true;
	}

	public static bool IsPlayerSignedIn() {
		return signedIn;
	}

	public static void ForceSignOut() {
		signedIn = false;
	}

	public static void LoadAd(string adUnitId) {
		loadedAdIds.Add(adUnitId);
		adLoaded = true;
	}

	public static bool IsAdLoaded() {
		return adLoaded;
	}

	// A shown ad is used up; the next needs a new LoadAd.
	public static void ShowAd() {
		adsShown++;
		adLoaded = false;
	}

	public static void UseAppleAds() {
		appleAds = true;
	}

	// Records the product ids asked for; no product is ever bought, so nothing more happens.
	public static void FetchInAppProducts(string[] productIds) {
		fetchedProducts.AddRange(productIds);
	}

	public static void StartGoogleAnalytics(string trackingId) {
		analyticsId = trackingId;
	}

	public static void TrackScreenView(string name) {
		screenViews.Add(name);
	}
}
