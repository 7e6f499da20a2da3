/// <summary>
/// Google Play sign-in over GameServices. sessionSignIn is true once a sign-in was started in this
/// run of the app.
/// </summary>
public class GooglePlaySignInListener {
	public static bool sessionSignIn = false;

	/// <summary>
	/// Starts the session: no sign-in has been asked for yet.
	/// </summary>
	public static void Init() {
		sessionSignIn = false;
	}

	/// <summary>
	/// The launch signs the user in only once a session, and only when not signed in already.
	/// </summary>
	public static bool CanSignInUser() {
		return !sessionSignIn && !GameServices.IsPlayerSignedIn();
	}

	/// <summary>
	/// Asked by the player (sign-in toggle, a button that needs sign-in), so it always tries.
	/// </summary>
	public static void SignIn() {
		GameServices.GooglePlayServicesUserSignIn();
		sessionSignIn = true;
	}
}
