/*
 * A checkpoint pole whose lock state is restored from PlayerPrefs, keyed by its chunk's name, and
 * shown through its animation scene. Touching a locked one records it on the game controller and
 * either unlocks it at once or opens an unlock prompt. Touching an unlocked one makes it the
 * player's checkpoint. Hidden checkpoints have no active collider and ignore touches, Select and
 * Unlocked.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class Checkpoint : StopPole {
  public State state;
  public enum State {
    LOCKED, UNLOCKED, SELECTED, HIDDEN
  }

  public ScoreGfx num;

  /// <summary>
  /// A checkpoint can only start SELECTED when its "checkpoint:" flag is 1 and the stored
  /// "checkpoint" string equals this chunk's name.
  /// </summary>
  public Checkpoint (Pos p, Chunk chunk, bool hidden=false): base("Checkpoint", p, chunk) {
    anim.scenes = Lib.inst.checkpointScenes;
    if (hidden) {
      state = State.HIDDEN;
      collider.enabled = false;

    } else {
      state = State.LOCKED;
      if (PlayerPrefs.GetInt("checkpoint:"+chunk.name,0) == 1) {
        state = State.UNLOCKED;
        if (PlayerPrefs.GetString("checkpoint") == chunk.name) {
          state = State.SELECTED;
        }
      }
    }
    anim.SetScene(StateStr(state),true);

    if (renderers == null) renderers = new List<SpriteRenderer>();
    renderers.Add(Recycler.Get(Vector3.zero, Lib.inst.checkpointSign, "checkpointSign", "checkpointSign", transform));
    Vector3 numOffset = new Vector3(-10.5f, 96);
    // Chunk index 0 displays as 1.
    num = new ScoreGfx(numOffset, Lib.inst.checkpointNums.list, transform, chunk.index+1, 2, 2, 1);
  }

  public static Checkpoint Create (Pos p, Chunk chunk, bool hidden=false) {
    return new Checkpoint(p,chunk,hidden);
  }

  /// <summary>
  /// LOCKED and any unlisted value fall through to "locked".
  /// </summary>
  public static string StateStr(State s){
    switch (s) {
      case State.HIDDEN:
        return "hide";
      case State.UNLOCKED:
        return "unlocked";
      case State.SELECTED:
        return "selected";
      default:
        return "locked";
    }
  }

  /// <summary>
  /// Touching the current checkpoint only shows the death popup. Touching a locked one stores it in
  /// checkpointToUnlock, pauses the game and shows the unlock prompt, unless ads are removed, in
  /// which case the controller unlocks it directly. The second argument to SetCheckpoint is false
  /// only when this checkpoint is already SELECTED.
  /// </summary>
  public override void HitTrigger () {
    if (state == State.HIDDEN || contacts <= 0) return;
    GameController.protectPhysicsUpdate = true;
    Tile.gc.player.StopAndWait();
    if (Tile.gc.player.checkpoint != this) {
      if (state == State.LOCKED) {
        Tile.gc.checkpointToUnlock = this;
        if (AdsManager.instance.AreAdsRemoved()) {
          Tile.gc.UnlockCheckpoint();
        } else {
          PopUp.checkpointIndex = chunk.index;
          SoundManager.PlaySound("checkpoint-menu");
          Tile.gc.PauseGame(false);
          PopUp.CreatePopUp(PopUp.ID.CHECKPOINT_UNLOCK, Tile.gc.popUpHolder.transform);
          Tile.gc.state = GameController.State.CHECKPOINT_PROMPT;
        }
      } else {
        Tile.gc.player.SetCheckpoint(this, state != State.SELECTED);
        Tile.gc.player.DeathPopup();
      }
    } else {
      Tile.gc.player.DeathPopup();
    }
  }

  public void Select (bool animate) {
    if (state == State.HIDDEN) return;
    state = State.SELECTED;
    Vector3 fxOffset = new Vector3(-4,16);
    anim.SetScene(StateStr(state));
    if (animate) {
      Tile.map.TempAnim(transform.localPosition + fxOffset,
        "checkpointFx", Lib.inst.checkpointScenes, "fx", 0, 0, "fx");
      SoundManager.PlaySound("checkpoint");
    }
  }

  public void Unlocked () {
    if (state == State.HIDDEN) return;
    state = State.UNLOCKED;
    anim.SetScene(StateStr(state));
  }

  /// <summary>
  /// Persists the unlock flag before making this the player's checkpoint. The state field is left
  /// unchanged here.
  /// </summary>
  public void Unlock () {
    PlayerPrefs.SetInt("checkpoint:"+chunk.name, 1);
    Tile.gc.player.SetCheckpoint(this, true);
    anim.SetScene("flash");
  }

  /// <summary>
  /// Writes the same flag as Unlock, for the chunk at index n of Map.chunkList, without needing a
  /// live checkpoint.
  /// </summary>
  public static void UnlockAt (int n) {
    PlayerPrefs.SetInt("checkpoint:"+Map.chunkList[n].name, 1);
  }


  public override void Reset () {
    contacts = 0;
  }

  /// <summary>
  /// The base object is never pooled, whatever pool is.
  /// </summary>
  public override void Kill (bool pool=true) {
    anim.active = false;
    num.Kill(pool);
    base.Kill(false);
  }

}
