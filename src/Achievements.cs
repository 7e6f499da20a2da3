/*
 * Tracks which achievements were unlocked and keeps named counters, and reports each new unlock to
 * GameServices using the store identifier for the current platform. Init must run before Track or
 * Unlock, because it creates the unlocked set and loads saved counter totals from PlayerPrefs.
 * InitSession creates the per-session counters that SessionTrack needs. Counter totals are saved
 * under a "tracking_" key prefix. Session counts and the unlocked set exist only in memory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Achievements {

	public static string BATS = "bats";
	public static string SHOOTERS = "shooters";
	public static string RUNNERS = "runners";
	public static string SWAP = "swap";
	
	public enum ID { GEMS_25, GEMS_50, ALL_GEMS, BATS, SHOOTERS, RUNNERS, SWAP, ENDING };
	
	/// <summary>
	/// Unlock uses this table only when InitGame reports Android; every other platform reads
	/// iosIds.
	/// </summary>
	public static Dictionary<ID, string> googleIds = new Dictionary<ID, string>() {
		{ ID.GEMS_25, "GOOGLE_ACHIEVEMENT_ID_GEMS_25" },
		{ ID.GEMS_50, "GOOGLE_ACHIEVEMENT_ID_GEMS_50" },
		{ ID.ALL_GEMS, "GOOGLE_ACHIEVEMENT_ID_ALL_GEMS" },
		{ ID.BATS, "GOOGLE_ACHIEVEMENT_ID_BATS" },
		{ ID.SHOOTERS, "GOOGLE_ACHIEVEMENT_ID_SHOOTERS" },
		{ ID.RUNNERS, "GOOGLE_ACHIEVEMENT_ID_RUNNERS" },
		{ ID.SWAP, "GOOGLE_ACHIEVEMENT_ID_SWAP" },
		{ ID.ENDING, "GOOGLE_ACHIEVEMENT_ID_ENDING" }
	};
	
	public static Dictionary<ID, string> iosIds = new Dictionary<ID, string>() {
		{ ID.GEMS_25, "com.ralnozo.hopswap.gems25" },
		{ ID.GEMS_50, "com.ralnozo.hopswap.gems50" },
		{ ID.ALL_GEMS, "com.ralnozo.hopswap.gemsAll" },
		{ ID.BATS, "com.ralnozo.hopswap.bats" },
		{ ID.SHOOTERS, "com.ralnozo.hopswap.shooters" },
		{ ID.RUNNERS, "com.ralnozo.hopswap.runners" },
		{ ID.SWAP, "com.ralnozo.hopswap.swap" },
		{ ID.ENDING, "com.ralnozo.hopswap.ending" }
	};
	
	/// <summary>
	/// Holds only what was unlocked since the last Init, so calling Init again lets each
	/// achievement be reported again.
	/// </summary>
	public static Dictionary<ID, bool> unlocked;
	
	public static Dictionary<string, int> tracking; // totals at this platform
	public static Dictionary<string, int> trackingSession; // totals for this session
	
	public static void Init(string[] trackingNames = null) {
		unlocked = new Dictionary<ID, bool>();
		
		tracking = new Dictionary<string, int>();
		if(trackingNames!=null)
		{
			for (int i=0; i<trackingNames.Length; i++) tracking[trackingNames[i]] = PlayerPrefs.GetInt("tracking_"+trackingNames[i]);
		}
	}
	
	public static void InitSession(string[] trackingNames = null) {
		trackingSession = new Dictionary<string, int>();
		if(trackingNames!=null)
		{
			for (int i=0; i<trackingNames.Length; i++) trackingSession[trackingNames[i]] = 0;
		}
	}
	
	/// <summary>
	/// The name must have been passed to Init, because incrementing a missing key throws
	/// KeyNotFoundException. Each call saves the new total at once: a saved 4 becomes 5 and is
	/// stored under "tracking_" plus the name.
	/// </summary>
	public static int Track(string name) {
		tracking[name]++;
		PlayerPrefs.SetInt("tracking_"+name, tracking[name]);
		return tracking[name];
	}
	
	/// <summary>
	/// Has the same precondition as Track, but checked against InitSession's names, and nothing is
	/// saved.
	/// </summary>
	public static int SessionTrack(string name) {
		trackingSession[name]++;
		return trackingSession[name];
	}
	
	public static void Unlock(ID id) {
		// The id is marked before reporting, so a repeated call returns here and a failed report
		// is not retried.
		if (unlocked.ContainsKey(id)) return;
		unlocked[id] = true;
		
		string ach = string.Empty;
		
		// Every ID has an entry in both tables, so the fallback text is used only if an entry is
		// taken out of a table.
		if (InitGame.platform == InitGame.Platform.ANDROID) {
			if (googleIds.ContainsKey(id)) ach = googleIds[id];
			else ach = "NOT YET IMPLEMENTED";
		} else {
			if (iosIds.ContainsKey(id)) ach = iosIds[id];
			else ach = "NOT YET IMPLEMENTED";
		}
		
		Debug.Log("Achievement! "+id);
		
		// A report that throws is logged and swallowed, and the id stays marked as unlocked.
		try {
			GameServices.ReportAchievement(ach);
		} catch (Exception e) {
			Debug.Log(e.ToString());
		}
	}
}
