using UnityEngine;

/// <summary>
/// The HUD over the game: the gem count, the sign shown when a level has no player, and the
/// tutorial hints. tutorialAnim is null while no tutorial is on screen.
/// </summary>
public class GameUI : MonoBehaviour {
	public static GameController gc;

	public ScoreUI gemScoreUI;
	public GameObject noPlayer;
	// Trailer recording: no pop-ups at checkpoints.
	public bool trailerMode = false;

	public Anim tutorialAnim;
	public Transform tutorialHolder;
	public int tutorialN;
	// Camera look offset for each tutorial, in screen sizes.
	public Vector2[] tutorialOffsets;

	/// <summary>
	/// Hides the whole HUD, as for the ending movie.
	/// </summary>
	public void HideUI() {
		gameObject.SetActive(false);
	}
}
