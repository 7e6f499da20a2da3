using UnityEngine;

/// <summary>
/// UI of the movie scene. segue names the scene to go to once the movie is over; it is static so
/// that it can be set before the movie scene loads.
/// </summary>
public class MovieUI : MonoBehaviour {
	public static string segue;
}
