/*
 * Decides when to show interstitial ads, either by elapsed seconds or by finished games, using
 * settings that a remote XML file can override. The single surviving instance counts app launches
 * in PlayerPrefs and starts the config download. EndOfGame and RestartPressed check the rules only
 * in their matching display mode. A matching ad is shown after a configurable delay, and
 * adsDelayedFlag stays true until half a second after it shows. LoadAd and CouldLoad apply the
 * same rules, but they do not need a loaded ad and do not advance the game counter.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

public class AdsManager : MonoBehaviour {
	public enum AdsMode {
		TimeBased = 0x00,
		GameBased = 0x01
	}

	public enum AdsDisplayMode {
		OnRestart = 0x00,
		OnEndScreen = 0x01
	}

	/// <summary>
	/// This is the launch count read before incrementing, so it is 0 on the first launch.
	/// </summary>
	protected int currentSession;

	protected AdsMode mode = AdsMode.GameBased;
	protected AdsDisplayMode displayMode;

	protected bool active = true;
	/// <summary>
	/// In game mode this is the gap between ads in finished games; in time mode it is in seconds.
	/// It must not be zero, because game mode takes a modulo by it.
	/// </summary>
	protected int frequency = 3;
	protected int startThreshold = 2;
	protected int endOfGameCount;

	protected double startTime;
	protected double lastAdDisplayedTime;
	public string adsConfigURL = "http://www.ralnozo.com/dev/hopswap/admob_config.xml";
	protected string platformFilter = "android";

	protected float delayBeforeDisplayingAd = 0;
	protected bool adsDelayedFlag;
	
	public bool forceCrossPromotion = false;
	public bool popUpDisplayed = false;

	public static AdsManager instance;

	public const string androidAdMobID = "ANDROID_ADMOB_AD_UNIT_ID";
	public const string iosAdMobID = "IOS_ADMOB_AD_UNIT_ID";
	
	/// <summary>
	/// The first instance persists across scenes and runs Init once per launch, so the session
	/// counter rises once per launch. Any later copy destroys itself.
	/// </summary>
	void Awake() {
		if(!instance) {
			Init(); //only once per app session
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);	
		}
	}

	void Init() {
		//Per session parameters
		currentSession = PlayerPrefs.GetInt("sessionNumber",0) ;
		
		PlayerPrefs.SetInt("sessionNumber",currentSession+1) ;
		PlayerPrefs.Save();
		
		//Remote parameters (overwritten if fetched)
		if(Application.platform == RuntimePlatform.Android) {
			platformFilter = "android";
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			platformFilter = "ios";
		}
		
		System.DateTime dt1970 = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		System.DateTime currentDate = System.DateTime.UtcNow;
		System.TimeSpan diff = currentDate - dt1970;
		
		// The seconds value is appended as a query parameter, so each request has a new URL and is
		// not served from a cache.
		int remoteURLTagToAddToEndOfDownloadFIleToFakeADownloadFromAlreadyCachedFile = (int)diff.TotalSeconds; 
		
		StartCoroutine (WaitForXMLFileRequest(new WWW(adsConfigURL + "?t="+remoteURLTagToAddToEndOfDownloadFIleToFakeADownloadFromAlreadyCachedFile )));
		
		// Time-based checks compare against this, so startThreshold seconds must pass after launch
		// before the first ad.
		startTime = diff.TotalSeconds;
		endOfGameCount = 0;
	}

	IEnumerator WaitForXMLFileRequest(WWW www) {
		yield return www;
		if (www.error == null) {
			SetAdsParameters(www.text);
		}
	}
	
	void SetAdsParameters(string data) {
		SortedDictionary<int, int> frequencyDict = new SortedDictionary<int, int>();
		SortedDictionary<int, int> startDict = new SortedDictionary<int, int>();
			
		XmlDocument doc=new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(data);
		XmlNodeList l = doc.GetElementsByTagName("ads");
		
		XmlNode ads = null;
		if (l.Count>0) ads = l.Item(0);
		if (ads == null) return;
		
		bool useAppleAds = false;
		
		foreach (XmlNode node in ads.ChildNodes) {
			if (node.Name == "config") { 
				// A config element without a platform attribute applies to every platform. Later
				// elements overwrite settings from earlier ones.
				if (node.Attributes.GetNamedItem("platform") != null && node.Attributes.GetNamedItem("platform").Value != platformFilter) continue;
				foreach (XmlNode n in node.ChildNodes) {
					if (n.Name == "mode") {
						mode = n.InnerText == "time" ? AdsMode.TimeBased : AdsMode.GameBased;
					} else if (n.Name == "display") {
						displayMode = n.InnerText == "onRestart" ? AdsDisplayMode.OnRestart : AdsDisplayMode.OnEndScreen;
						if (n.Attributes.GetNamedItem("delay") != null) {
							delayBeforeDisplayingAd = float.Parse(n.Attributes.GetNamedItem("delay").Value, CultureInfo.InvariantCulture);
						}
					} else if (n.Name == "enabled") {
						active = n.InnerText == "true";
					} else if (n.Name == "forceCrossPromotion") {
						// Cross-promotion can be forced only from the second launch onward.
						forceCrossPromotion = (n.InnerText == "true" && currentSession>0);
					} else if (n.Name == "useAppleAds") {
						useAppleAds = n.InnerText == "true";
					} else if (n.Name == "start") {
						int session = 0;
						if (n.Attributes.GetNamedItem("session") != null) session = Int32.Parse(n.Attributes.GetNamedItem("session").Value);
						// Two start or frequency entries with the same session throw
						// ArgumentException in Add. That stops parsing, so settings read before
						// the duplicate stay applied and the session tables are not used.
						startDict.Add(session, Int32.Parse(n.InnerText));
					} else if (n.Name == "frequency") {
						int session = 0;
						if (n.Attributes.GetNamedItem("session") != null) session = Int32.Parse(n.Attributes.GetNamedItem("session").Value);
						frequencyDict.Add(session, Int32.Parse(n.InnerText));
					}
				}
			}
		}
		
		// The keys are in ascending order, so the last key not above currentSession wins. With
		// frequency entries {0:3, 5:2}, launch 7 gets 2 and launch 3 gets 3; if every key is above
		// currentSession, the default stays.
		foreach (KeyValuePair<int, int> pair in frequencyDict) if (pair.Key <= currentSession) frequency = pair.Value;
		foreach (KeyValuePair<int, int> pair in startDict) if (pair.Key <= currentSession) startThreshold = pair.Value;
		
		if (useAppleAds) {
			GameServices.UseAppleAds();
		}
	}

	protected void DisplayAdsIfNeeded() {
		if(AreAdsRemoved()) {
			return;
		}

		if(mode == AdsMode.TimeBased) {
			System.DateTime dt1970 = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
			System.DateTime currentDate = System.DateTime.UtcNow;
			System.TimeSpan diff = currentDate - dt1970;
			// lastAdDisplayedTime starts at 0, so before the first ad only the start threshold
			// matters.
			if((int)diff.TotalSeconds >= startTime + startThreshold &&
			   (int)diff.TotalSeconds > lastAdDisplayedTime + frequency &&
			   GameServices.IsAdLoaded())
			{
				adsDelayedFlag = true;
				Invoke("ShowAd", delayBeforeDisplayingAd);
				lastAdDisplayedTime = (int)diff.TotalSeconds;
			}
		}
		else if(mode == AdsMode.GameBased) {
			// With startThreshold 2 and frequency 3, ads fall on counts 2, 5, 8 and so on. The
			// count increases after the check, so these are the third, sixth and ninth calls.
			if(endOfGameCount >= startThreshold &&
			   (endOfGameCount - startThreshold) % frequency == 0 && GameServices.IsAdLoaded()) {
				adsDelayedFlag = true;
				Invoke("ShowAd", delayBeforeDisplayingAd);
			}

			endOfGameCount++;
		}
		else {
			adsDelayedFlag = false;
		}
	}

	protected void ShowAd() {
		GameServices.ShowAd();
		// The flag stays up half a second past showing, so ShouldWaitForAds callers hold off until
		// the ad has taken over.
		Invoke("DisableDelayFlag", 0.5f);
	}

	protected void DisableDelayFlag() {
		adsDelayedFlag = false;
	}

	public void EndOfGame() {
		if(displayMode == AdsDisplayMode.OnEndScreen) {
			DisplayAdsIfNeeded();
		}
	}

	public void RestartPressed() {
		if(displayMode == AdsDisplayMode.OnRestart) {
			DisplayAdsIfNeeded();
		}
	}

	public void DisplayAd() {
		Debug.Log ("*---------DisplayAd---------*");
		DisplayAdsIfNeeded();
	}

	public bool AreAdsRemoved() {
		string adsRemovedString = PlayerPrefs.GetString("AdsRemoved");
		// A stored "true" under AdsRemoved wins; otherwise ads count as removed only when the
		// config disabled them.
		return (adsRemovedString == "true") ? true : !active;
	}

	public bool ShouldWaitForAds() {
		return adsDelayedFlag;
	}

	public int GetCurrentSession() {
		return currentSession;
	}
	
	public bool CouldLoad() {
		if(AreAdsRemoved()) {
			return false;
		}
		if(mode == AdsMode.TimeBased) {
			System.DateTime dt1970 = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
			System.DateTime currentDate = System.DateTime.UtcNow;
			System.TimeSpan diff = currentDate - dt1970;
			if((int)diff.TotalSeconds >= startTime + startThreshold &&
			   (int)diff.TotalSeconds > lastAdDisplayedTime + frequency) {
				return true;
			}
		}
		else if(mode == AdsMode.GameBased) {
			if(endOfGameCount >= startThreshold &&
			   (endOfGameCount - startThreshold) % frequency == 0) {
				return true;
			}
		}
		return false;
	}
	
	protected bool ShouldLoadAd() {
		if(AreAdsRemoved()) {
			return false;
		}
		if(mode == AdsMode.TimeBased) {
			System.DateTime dt1970 = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
			System.DateTime currentDate = System.DateTime.UtcNow;
			System.TimeSpan diff = currentDate - dt1970;
			if((int)diff.TotalSeconds >= startTime + startThreshold &&
			   (int)diff.TotalSeconds > lastAdDisplayedTime + frequency) {
				return true;
			}
		}
		else if(mode == AdsMode.GameBased) {
			if(endOfGameCount >= startThreshold &&
			   (endOfGameCount - startThreshold) % frequency == 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Asks for an ad only on Android or iOS, using that platform's unit ID; other platforms do
	/// nothing.
	/// </summary>
	public void LoadAd() {
		Debug.Log ("CALL LOAD AD");
		if (ShouldLoadAd()) {
			if(Application.platform == RuntimePlatform.Android) {
				GameServices.LoadAd(androidAdMobID);
			} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
				GameServices.LoadAd(iosAdMobID);
			}
		}
	}
}
