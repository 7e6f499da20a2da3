/*
 * Moves an actor around a closed loop of path nodes read from its chunk's path table and can draw
 * that loop as dot sprites. The constructor turns the chunk's path string into nodes relative to
 * the actor's chunk position and derives the starting progress t from the global frame count. As a
 * result, every actor with the same path length shares the same phase. Main advances t each call
 * and SetPosition interpolates between the two nodes around t. Reset re-syncs t the same way and
 * plays the bush animations.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathActor : Actor
{
  /// <summary>
  /// Node offsets relative to chunkPos, visited in order and wrapping from the last node back to
  /// the first.
  /// </summary>
  public Pos[] nodes;
  public float length;
  /// <summary>
  /// Progress along the loop in nodes, kept in [0, length); its integer part picks the current
  /// node.
  /// </summary>
  public float t;
  

  public const float FRAMES = 8;
  /// <summary>
  /// Each Main call moves an eighth of a node, so one segment takes FRAMES calls.
  /// </summary>
  public const float STEP = 1.0f / FRAMES;

  public PathActor(string id, Pos p, Chunk chunk) : base(id, p, chunk)
  {
    Tile.map.actors.Add(this);

    length = 0;
    if (chunk.paths.ContainsKey(chunkPos))
    {
      nodes = Pos.ParsePath(chunk.paths[chunkPos]);

      // RELATIVE
      for (int n = 0; n < nodes.Length; n++)
      {
        nodes[n] -= chunkPos;
      }

      length = nodes.Length;
    }

    // Example: with length 4 and frameCount 50, 50 % 32 = 18 and 18 / 8 = 2.25, a quarter of the
    // way from node 2 to node 3.
    t = Tile.gc.frameCount % (FRAMES * length) / FRAMES;
    if (length > 0) SetPosition();
  }

  public void AddPathDots()
  {
    if (renderers == null) renderers = new List<SpriteRenderer>();
    Pos pp = pos;
    Vector3 sv = Tile.ScreenVec(pos);
    var posLookup = new Dictionary<Pos, bool>();
    SpriteRenderer sr = null;
    Sprite corner = world == Tile.World.A ? Lib.inst.pathCornerA : Lib.inst.pathCornerB;
    Sprite line = world == Tile.World.A ? Lib.inst.pathLineA : Lib.inst.pathLineB;
    Sprite end = world == Tile.World.A ? Lib.inst.pathEndA : Lib.inst.pathEndB;
    for (int n = 0; n < nodes.Length; n++)
    {
      pp = nodes[n];
      // Neighbours wrap at both ends, so the first and last nodes treat the path as a loop.
      Pos prev = nodes[n - 1 < 0 ? nodes.Length - 1 : n - 1];
      Pos np = nodes[n + 1 >= nodes.Length ? 0 : n + 1];

      if (!posLookup.ContainsKey(pp))
      {
        renderers.Add(GetPathSprite(prev, pp, np, corner, line, end));
        posLookup[pp] = true;
      }

      // FILL IN GAPS
      if (n > 0 && pp.DistTo(nodes[n - 1]) > 1)
      {
        // Walks from node n back toward node n-1 one step at a time and lays a line sprite on each
        // cell not drawn yet. The counter stops the editor after 200 steps if the walk never
        // arrives.
        int count = 0;
        while (pp != nodes[n - 1])
        {
          pp.Step(nodes[n - 1]);
          if (!posLookup.ContainsKey(pp))
          {
            sr = Recycler.Get(pp.ToVector3() + sv, line, "checkpointSign", "path");
            if (prev.y != pp.y)
            {
              sr.transform.localRotation = Lib.rotRight.localRotation;
            }
            renderers.Add(sr);
            posLookup[pp] = true;
          }

          if (count++ > 200)
          {
            Debug.Log("FAILED TO CREATE PATH DOTS BACKTRACK");
            Debug.Break();
          }
        }
      }
    }
  }

  /// <summary>
  /// pp is the previous node, p is the one drawn, and np is the next. If next equals previous, the
  /// path turns back and gets an end cap. If they differ on both axes, it is a corner. Otherwise it
  /// is a straight line, rotated when vertical.
  /// </summary>
  public SpriteRenderer GetPathSprite(Pos pp, Pos p, Pos np, Sprite corner, Sprite line, Sprite end)
  {
    SpriteRenderer sr = null;
    Vector3 sv = Tile.ScreenVec(pos);

    if (np == pp)
    {
      sr = Recycler.Get(p.ToVector3() + sv, end, "checkpointSign", "path");
      if (pp.y < p.y)
      {
        sr.transform.localRotation = Lib.rotRight.localRotation;
      }
      else if (pp.x > p.x)
      {
        sr.transform.localRotation = Lib.rotDown.localRotation;
      }
      else if (pp.y > p.y)
      {
        sr.transform.localRotation = Lib.rotLeft.localRotation;
      }
    }
    // CORNERS            
    else if (np.x != pp.x && np.y != pp.y)
    {
      sr = Recycler.Get(p.ToVector3() + sv, corner, "checkpointSign", "path");
      // TOP RIGHT
      if (pp.y < p.y && np.x < p.x || np.y < p.y && pp.x < p.x)
      {
        sr.transform.localRotation = Lib.rotRight.localRotation;
      }
      // BOTTOM RIGHT
      else if (pp.y < p.y && np.x > p.x || np.y < p.y && pp.x > p.x)
      {
        sr.transform.localRotation = Lib.rotDown.localRotation;
      }
      // BOTTOM LEFT
      else if ((pp.y > p.y && np.x > p.x || np.y > p.y && pp.x > p.x))
      {
        sr.transform.localRotation = Lib.rotLeft.localRotation;
      }
    }
    else
    {
      sr = Recycler.Get(p.ToVector3() + sv, line, "checkpointSign", "path");
      if (pp.y != p.y)
      {
        sr.transform.localRotation = Lib.rotRight.localRotation;
      }
    }

    return sr;
  }

  public override void Main()
  {
    if (length > 0)
    {
      t += STEP;
      if (t >= length) t -= length;
      SetPosition();
    }
  }

  public void SetPosition()
  {
    int cur = (int)t;
    float ratio = t - cur;
    Vector3 p1 = nodes[cur].ToVector3() + Tile.ScreenVec(pos);
    // The modulo makes the last node interpolate toward node 0.
    Vector3 p2 = nodes[(cur + 1) % nodes.Length].ToVector3() + Tile.ScreenVec(pos);

    transform.localPosition = Vector3.Lerp(p1, p2, ratio);

    // Facing only changes on horizontal movement, so vertical segments keep the last horizontal
    // facing.
    if (p1.x > p2.x && facing == Tile.Dir.RIGHT)
    {
      facing = Tile.Dir.LEFT;
    }
    else if (p1.x < p2.x && facing == Tile.Dir.LEFT)
    {
      facing = Tile.Dir.RIGHT;
    }

  }

  public override void Reset()
  {
    // An inactive actor is reactivated, and a moving one plays a jump at its current spot. A
    // stationary active actor skips the re-sync and the respawn animation entirely.
    if (!gameObject.activeInHierarchy) gameObject.SetActive(true);
    else if (length > 0)
    {
      // HIDE IN BUSH
      Tile.map.TempAnim(transform.localPosition, "jump", Lib.inst.respawnScenes, "jump", 0, 0, "fx");
    }
    else return;

    t = Tile.gc.frameCount % (FRAMES * length) / FRAMES;
    if (length > 0) SetPosition();

    // APPEAR FROM BUSH
    Tile.map.TempAnim(transform.localPosition, "respawn", Lib.inst.respawnScenes, "idle", 0, 0, "fx");
  }
}
