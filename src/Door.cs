/*
 * A door actor whose blocking collider shrinks and grows in step with its opening and closing
 * animation. The starting state comes from the id's "Closed" marker, inverted when the map's
 * switch setting is true. SwitchToggle starts or reverses a transition, and Main resizes the
 * barrier every frame while the door moves. ToggleDoor rewrites a door id between its open and
 * closed forms.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Door : Actor {
  public State state;
  public State destState;
  public BoxCollider2D barrier;
  public float offset;

  public Door (string id, Pos p, Chunk chunk): base(id,p,chunk) {
    // state still holds its default, OPEN, at this point, so the scene starts as "open" and is
    // replaced just below.
    anim = Tile.map.AddAnim(renderer, Lib.inst.doorScenes, STATE_STR[state]+world, false);
    BoxCollider2D[] boxes = gameObject.GetComponents<BoxCollider2D>();
    // The barrier is the taller of the first two BoxCollider2D components.
    this.collider = barrier = (boxes[0].size.y > boxes[1].size.y ? boxes[0] : boxes[1]);
    offset = OFFSET[world];
    // For example, an id containing "Closed" starts OPEN when the switch setting is true.
    bool sw = Tile.map.GetSwitchSetting(this);
    if (id.Contains("Closed")) {
      state = destState = (sw ? State.OPEN : State.CLOSED);
    } else {
      state = destState = (sw ? State.CLOSED : State.OPEN);
    }
    if (state == State.CLOSED) {
      anim.SetScene("closed"+world);
    } else {
      anim.SetScene("open"+world);
      UpdateBarrier();
    }
    prop |= Tile.Prop.PUFFS;
    Tile.map.actors.Add(this);
  }

  public static Dictionary<State, string> STATE_STR = new Dictionary<State, string>() {
    {State.OPEN, "open" },
    {State.CLOSED, "closed" },
    {State.OPENING, "opening" },
    {State.CLOSING, "closing" }
  };
  public enum State {
    OPEN, CLOSED, OPENING, CLOSING
  }

  public const float SIZE_STEP = 5f;
  public const float OFFSET_STEP = 2.5f;
  public const float HEIGHT = 96f;

  public override void Main () {
    if (state == State.OPENING || state == State.CLOSING) {
      UpdateBarrier();
    }
  }

  public static Dictionary<Tile.World, float> OFFSET = new Dictionary<Tile.World, float>() {
    {Tile.World.A, -72f},
    {Tile.World.B, -40f}
  };
  /// <summary>
  /// At rest the box is either zero height, raised 48 times the world scale, or the full HEIGHT at
  /// the base offset. While moving, it follows the frame. For instance, opening frame 4 gives
  /// height 96 - 20 = 76, with the offset raised 10 times the scale. At scale 1, the offset moves
  /// by half the size change, so the top edge stays fixed.
  /// </summary>
  public void UpdateBarrier () {
    if (anim.name == "open"+world) {
      barrier.size = new Vector2(barrier.size.x, 0);
      barrier.offset = new Vector2(barrier.offset.x, offset + (48f*Tile.WORLD_SCALE[world]));
      return;
    } else if (anim.name == "closed"+world) {
      barrier.size = new Vector2(barrier.size.x, HEIGHT);
      barrier.offset = new Vector2(barrier.offset.x, offset);
      return;
    }
    switch (state) {
      case State.OPENING:
      barrier.size = new Vector2(barrier.size.x, HEIGHT - (anim.frame*SIZE_STEP));
      barrier.offset = new Vector2(barrier.offset.x, offset + (anim.frame*OFFSET_STEP*Tile.WORLD_SCALE[world]));
      break;
      case State.CLOSING:
      barrier.size = new Vector2(barrier.size.x, (anim.frame+1)*SIZE_STEP);
      barrier.offset = new Vector2(barrier.offset.x, offset + ((anim.scene.frames.Length-(anim.frame+1))*OFFSET_STEP*Tile.WORLD_SCALE[world]));
      break;
    }
  }

  /// <summary>
  /// Reversing mid-move keeps the door's visual position. With 10 frames and opening at frame 3,
  /// closing starts at frame 7. If the transition scene is no longer playing, the new one starts
  /// from its beginning.
  /// </summary>
  public override void SwitchToggle (bool animate=true) {
    switch (state) {
      case State.OPEN:
      anim.SetScene("closing"+world);
      state = State.CLOSING;
      destState = State.CLOSED;
      break;
      case State.OPENING:
      if (anim.name == "opening"+world) {
        float inv = anim.scene.frames.Length-anim.frame;
        anim.SetScene("closing"+world);
        anim.SetFrame(inv);
      } else {
        anim.SetScene("closing"+world);
      }
      state = State.CLOSING;
      destState = State.CLOSED;
      break;
      case State.CLOSED:
      anim.SetScene("opening"+world);
      state = State.OPENING;
      destState = State.OPEN;
      break;
      case State.CLOSING:
      if (anim.name == "closing"+world) {
        float inv = anim.scene.frames.Length-anim.frame;
        anim.SetScene("opening"+world);
        anim.SetFrame(inv);
      } else {
        anim.SetScene("opening"+world);
      }
      state = State.OPENING;
      destState = State.OPEN;
      break;
    }
    if (animate) {
      SoundManager.QueueSound("door",1,string.Empty);
    }
  }

  /// <summary>
  /// Toggles only when neither the current state nor the destination matches the default from the
  /// name. A door already heading to its default is left alone.
  /// </summary>
  public override void Reset () {
    State defaultState = State.CLOSED;
    if (name.Contains("Closed")) {
      defaultState = State.CLOSED;
    } else {
      defaultState = State.OPEN;
    }
    if (defaultState != state && defaultState != destState) {
      SwitchToggle();
    }
  }

  public override void Kill (bool pool=true) {
    base.Kill(false);
  }

  /// <summary>
  /// Keeps the first five characters and swaps the word after them. For example, "ABCDEOpen2"
  /// becomes "ABCDEClosed2", and the reverse swap also works. The word must begin at the sixth
  /// character.
  /// </summary>
  public static string ToggleDoor (string id) {
    string rest = id.Substring(5);
    string prefix = id.Substring(0,5);
    string result = string.Empty;
    string post = string.Empty;
    if (rest.Contains("Open")) {
      result = "Closed";
      post = rest.Substring(4);
    } else {
      result = "Open";
      post = rest.Substring(6);
    }
    return prefix+result+post;
  }
}
