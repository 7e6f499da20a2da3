/*
 * Builds a pipe tile whose routing directions come from a per-world table keyed by tile number.
 * The table entry is mirrored when the tile is flipped and then passed through RotateBits with the
 * chunk rotation. Entrance tiles 7 and 8 also get an entry direction, a sensor whose enter
 * callback is Hit, and an animation. Corner tiles 5, 6 and 10 register all their colliders in the
 * map lookup. A hit passes through Hit and EnterPipe, which stamps exitCount through UsePipe and
 * hands the pipe to the player. exitCount then blocks new entries for EXIT_DELAY frames.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Pipe : Tile
{
  public Dir pipeDir;                          // THE DIRECTIONS THIS PIPE ROUTES
  public Dir entryDir;                         // PIPE ENTRANCES ONLY (THE DIR PIPE REQUIRES YOU COME FROM)
  public CircleCollider2D sensor;
  public bool isCorner;

  public int rot;                                  // THE ROTATION, TAKEN FROM THE CHUNK
  /// <summary>
  /// Frame number of the last use; the cooldown in Hit compares against it.
  /// </summary>
  public int exitCount;

  public const int EXIT_DELAY = 10;
  /// <summary>
  /// Worlds A and B differ only for tiles 5, 6 and 10, so the same corner tile number routes
  /// differently per world.
  /// </summary>
  public static Dictionary<Tile.World, Dictionary<int, Tile.Dir>> TILE_DIRS = new Dictionary<Tile.World, Dictionary<int, Tile.Dir>>()
  {
    {
      World.A, new Dictionary<int, Dir>()
      {
        {  1, Dir.RIGHT | Dir.LEFT                                  },
        {  2, Dir.UP | Dir.DOWN                                     },
        {  3, Dir.RIGHT | Dir.LEFT                                  },
        {  4, Dir.UP | Dir.DOWN                                     },
        {  5, Dir.DOWN | Dir.LEFT                                   },
        {  6, Dir.RIGHT | Dir.DOWN                                  },
        {  7, Dir.RIGHT | Dir.LEFT                                  },
        {  8, Dir.RIGHT | Dir.LEFT                                  },
        {  9, Dir.UP | Dir.RIGHT | Dir.DOWN | Dir.LEFT             },
        { 10, Dir.UP | Dir.LEFT                                     },
      }
    },
    {
      World.B, new Dictionary<int, Dir>() {
        {  1, Dir.RIGHT | Dir.LEFT                                  },
        {  2, Dir.UP | Dir.DOWN                                     },
        {  3, Dir.RIGHT | Dir.LEFT                                  },
        {  4, Dir.UP | Dir.DOWN                                     },
        {  5, Dir.UP | Dir.LEFT                                     },
        {  6, Dir.UP | Dir.RIGHT                                    },
        {  7, Dir.RIGHT | Dir.LEFT                                  },
        {  8, Dir.RIGHT | Dir.LEFT                                  },
        {  9, Dir.UP | Dir.RIGHT | Dir.DOWN | Dir.LEFT             },
        { 10, Dir.DOWN | Dir.LEFT                                   },      
      }
    },
  };

  public const int PIPE_TILES = 2;

  public static Dictionary<Dir, Trans> CLANG_TRANS;

  public Pipe(string id, Pos p, Chunk chunk) : base(id, p, "entity", chunk)
  {
    collider = gameObject.GetComponent<Collider2D>();
    Tile.map.colliderTileLookup[collider] = this;

    rot = chunk.rot;
    // Starting at -EXIT_DELAY makes Hit's check pass as soon as frameCount is above zero, since
    // frameCount + 10 > 10.
    exitCount = -EXIT_DELAY;

    prop |= Prop.PUFFS;

    Dir dir = TILE_DIRS[world][idN];

    // FLIP HORIZONTALLY
    if (flippedX && (dir & (Dir.RIGHT | Dir.LEFT)) != 0 && (dir & (Dir.RIGHT | Dir.LEFT)) != (Dir.RIGHT | Dir.LEFT))
    {
      Dir before = dir & (Dir.RIGHT | Dir.LEFT);
      // UNSET
      dir &= ~(Dir.RIGHT | Dir.LEFT);
      // SET FLIPPED HORIZONTAL BITS
      dir |= FLIP_DIR[before];
    }

    pipeDir = (Dir)RotateBits((int)dir, -rot, (int)ALL_DIRS, 4);

    // FIGURE OUT ENTRY DIRECTION FOR ENTRANCES ONLY
    if (idN == 8 || idN == 7)
    {
      // Before flipping and rotation, tile 7 is entered from the left and tile 8 from the right.
      entryDir = idN == 7 ? Dir.LEFT : Dir.RIGHT;
      if (chunk.flippedX)
      {
        entryDir = FLIP_DIR[entryDir];
      }
      entryDir = (Dir)RotateBits((int)entryDir, -rot, (int)ALL_DIRS, 4);
    }

    switch (idN)
    {
      case 8:
      case 7:

        sensor = (gameObject.GetComponent<CircleCollider2D>());
        Tile.map.AddColliderEnter(sensor, Hit);

        renderers = new List<SpriteRenderer>();
        SpriteRenderer sr = Recycler.Get(default(Vector3), Lib.inst.pipeEnteringA[0], "player", "pipeAnim", transform);
        // Tile 8 mirrors the entering sprite to match its opposite entry side.
        if (idN == 8)
        {
          sr.transform.localRotation = Lib.flipHoriz.localRotation;
        }
        // Concatenating the World enum appends its name, so world A plays scene "enterA".
        anim = Tile.map.AddAnim(sr, Lib.inst.pipeScenes, "enter" + world, false, 0, true);
        renderers.Add(sr);

        break;

      case 10:
      case 6:
      case 5:
        // Corner colliders must map back to this pipe so collision handling elsewhere can find the
        // tile from a Collider2D.
        isCorner = true;

        // ADD PIPE COLLIDERS TO LOOKUP (NEEDED FOR COLLISION DETECTION)
        colliders = gameObject.GetComponents<Collider2D>().ToList();
        colliders.ForEach(c => {
          Tile.map.colliderTileLookup[c] = this;
        });
        
        break;
    }
  }

  public void Hit(Collider2D c)
  {
    // A pipe that was just used ignores hits for EXIT_DELAY frames, and only a running player (IDLE
    // state) can enter.
    if (Tile.gc.frameCount - exitCount > EXIT_DELAY && Tile.gc.player.state == Player.State.IDLE)
    {
      EnterPipe();
    }
  }

  public void EnterPipe()
  {
    UsePipe();
    // UsePipe runs first, so the cooldown is already stamped when the player starts moving through
    // the pipe.
    Tile.gc.player.BeginPipe(this);
    anim.SetScene("entering" + world, false);
  }

  public override void Reset()
  {
    exitCount = -EXIT_DELAY;
  }

  public void UsePipe()
  {
    exitCount = Tile.gc.frameCount;
  }

  // OVERRIDE KILL
  public override void Kill(bool pool = true)
  {
    // Only entrance tiles own a sensor and an animation, so both are checked before cleanup.
    if (sensor != null)
    {
      Tile.map.RemoveColliderEnter(sensor);
    }

    if (anim != null)
    {
      anim.active = false;
    }

    // Passes false to the base Kill whatever pool value the caller gave.
    base.Kill(false);
  }

}
