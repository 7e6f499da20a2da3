/// <summary>
/// Listens for the rewarded ad: watchedAd says whether the player has watched one for the offer on
/// screen. The game clears it on each new game and after each checkpoint prompt.
/// </summary>
public class IncentivizedAdListener {
	public static bool watchedAd = false;
}
