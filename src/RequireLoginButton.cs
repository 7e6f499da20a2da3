using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button on the same object that needs a signed-in player: a press runs Pressed when the player
/// is signed in, and starts the sign-in otherwise.
/// </summary>
public class RequireLoginButton : MonoBehaviour {

	void Start() {
		GetComponent<Button>().onClick.AddListener(Click);
	}

	void Click() {
		if (GameServices.IsPlayerSignedIn()) {
			Pressed();
		} else {
			GooglePlaySignInListener.SignIn();
		}
	}

	/// <summary>
	/// What the button does for a signed-in player; subclasses override it.
	/// </summary>
	public virtual void Pressed() {
	}
}
