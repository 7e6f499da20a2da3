using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pop-up made from one of Lib's prefabs. The prefab holds the buttons (public fields below; each
/// pop-up uses those of its id) and the listeners are added when it opens. At most one is open, in
/// activePopUp: opening another closes the open one, so the pause pop-up takes the place of a
/// checkpoint prompt.
/// </summary>
public class PopUp : MonoBehaviour {
	public enum ID { PAUSE, CHECKPOINT_UNLOCK, CHECKPOINT_SELECT, REVIVE };
	public enum State { OPEN, CLOSED };

	public static PopUp activePopUp;
	// Chunk of the checkpoint that the unlock pop-up offers.
	public static int checkpointIndex;
	public static GameController gc;

	public ID id;
	public State state;

	// Every pop-up: resume (pause), don't unlock (checkpoint unlock), continue (revive), back
	// (checkpoint select). A direction key at a checkpoint prompt clicks it.
	public Button closeButton;
	// Pause
	public Button quitButton;
	public Button restartButton;
	// Checkpoint unlock: carries a ContinueGemButton that shows the cost.
	public Button unlockButton;
	// Revive
	public Button checkpointSelectButton;
	// Checkpoint select: copied once per unlocked checkpoint, each copy checkpointButtonStep from
	// the one before.
	public Button checkpointButton;
	public Vector3 checkpointButtonStep;

	public static void CreatePopUp(ID id, Transform holder) {
		if (activePopUp != null) activePopUp.Close();

		GameObject go = Instantiate(Prefab(id));
		go.transform.SetParent(holder, false);
		PopUp p = go.GetComponent<PopUp>();
		p.id = id;
		p.state = State.OPEN;
		activePopUp = p;
		p.AddListeners();

		// Only the pause pop-up holds the game; a checkpoint prompt lets it run, so that a
		// direction key can dismiss the prompt and P can pause over it.
		if (id != ID.PAUSE && gc.paused) gc.UnPauseGame();
	}

	static GameObject Prefab(ID id) {
		switch (id) {
			case ID.PAUSE: return Lib.inst.popUpPause;
			case ID.CHECKPOINT_UNLOCK: return Lib.inst.popUpCheckpointUnlock;
			case ID.CHECKPOINT_SELECT: return Lib.inst.popUpCheckpointSelect;
			default: return Lib.inst.popUpRevive;
		}
	}

	void AddListeners() {
		switch (id) {
			case ID.PAUSE:
				closeButton.onClick.AddListener(delegate() { Close(); gc.UnPauseGame(); });
				quitButton.onClick.AddListener(delegate() { Close(); gc.QuitGame(); });
				restartButton.onClick.AddListener(delegate() { Close(); gc.Reset(true); });
				break;

			case ID.CHECKPOINT_UNLOCK:
				int cost = Map.chunkList[checkpointIndex].checkpointCost;
				ContinueGemButton gemButton = unlockButton.GetComponent<ContinueGemButton>();
				gemButton.num.value = cost;
				if (GameController.gems < cost) gemButton.Disable();
				unlockButton.onClick.AddListener(delegate() {
					if (GameController.gems < cost) return;
					GameController.gems -= cost;
					gc.UnlockCheckpoint();
				});
				closeButton.onClick.AddListener(gc.DontUnlockCheckpoint);
				break;

			case ID.REVIVE:
				closeButton.onClick.AddListener(Close);
				checkpointSelectButton.onClick.AddListener(gc.CheckpointSelect);
				break;

			case ID.CHECKPOINT_SELECT:
				closeButton.onClick.AddListener(Close);
				Vector3 v = checkpointButton.transform.localPosition;
				foreach (Chunk c in Map.chunkList) {
					if (PlayerPrefs.GetInt("checkpoint:" + c.name, 0) != 1) continue;
					Chunk chunk = c;
					GameObject go = Instantiate(checkpointButton.gameObject);
					go.name = "checkpoint-" + chunk.name;
					go.transform.SetParent(checkpointButton.transform.parent, false);
					go.transform.localPosition = v;
					go.SetActive(true);
					v += checkpointButtonStep;
					// The copy shows the checkpoint's number, as on its sign.
					ScoreUI num = go.GetComponentInChildren<ScoreUI>();
					if (num != null) num.value = chunk.index + 1;
					go.GetComponent<Button>().onClick.AddListener(delegate() {
						PlayerPrefs.SetString("checkpoint", chunk.name);
						Close();
						gc.Reset(true);
					});
				}
				checkpointButton.gameObject.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Removes the pop-up; a second call does nothing.
	/// </summary>
	public void Close() {
		if (state == State.CLOSED) return;
		state = State.CLOSED;
		if (activePopUp == this) activePopUp = null;
		Destroy(gameObject);
	}

	public void ClickClosingButton() {
		closeButton.onClick.Invoke();
	}
}
