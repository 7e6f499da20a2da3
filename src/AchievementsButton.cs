/*
 * Overrides Pressed so that pressing the button opens the achievements screen through
 * GameServices.
 */
using UnityEngine;

public class AchievementsButton : RequireLoginButton {
	public override void Pressed() {
		GameServices.ShowAchievements();
	}
}
