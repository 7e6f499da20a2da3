/*
 * Builds one level chunk from XML: tile layers keyed by grid position, path strings, connection
 * groups, the outline of "Space" regions and their groups, and a generated "mirror" outline around
 * the floor. The constructor must read the layers first, then close the connection lists with
 * AddTertiary, then run CreateMirror, because CreateMirror walks the finished floor layer.
 * GetStrip later turns one column of these layers into tiles. Reset clears the per-run dead and
 * disabled maps, and UpdateRef persists edits to single cells.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;

public class Chunk {
  public static GameController gc;
  public static Map map;
  /// <summary>
  /// minY and maxY bound the rows scanned by GetStrip. They grow as cells are read and as mirror
  /// cells are painted.
  /// </summary>
  public int index, minY, maxY, x, y, width, height, gemsTotal, gemsCollected, checkpointCost;
  public string name;
  public Pos checkpoint;
  public Dictionary<string, Dictionary<Pos,string>> layers;
  public Dictionary<Pos,string> paths;
  /// <summary>
  /// Symmetric links between positions. After construction, each key's list holds every other
  /// position in its connected group.
  /// </summary>
  public Dictionary<Pos,List<Pos>> conn;
  public Dictionary<Pos, Tile.Dir> floorLines;
  public Dictionary<Pos, int> deadMap;
  public Dictionary<Pos, bool> disableMap;
  public Dictionary<Pos,Action> areaSwitch;
  public Dictionary<Action,Action> exitAreaSwitch;
  public Dictionary<Pos,SpaceGroup> spaceGroupLookup;
  public List<SpaceGroup> spaceGroups;
  public Dictionary<Pos,Tile> tileLookup;
  public Pos rightMost, leftMost;
  /// <summary>
  /// Per column, the smallest y holding a Floor or Spikes cell. int.MaxValue means the column has
  /// none.
  /// </summary>
  public int[] floorXtoY;
  public bool flippedX;
  public int rot;
  public Tile.Dir dir;

  public Chunk (string name, XmlDocument xml) {
    checkpointCost = Map.CHECKPOINT_COST;
    layers = new Dictionary<string, Dictionary<Pos,string>>();
    layers["floor"] = new Dictionary<Pos,string>();
    layers["backA"] = new Dictionary<Pos,string>();
    layers["backB"] = new Dictionary<Pos,string>();
    layers["mirror"] = new Dictionary<Pos,string>();
    layers["tileA"] = new Dictionary<Pos,string>();
    layers["tileB"] = new Dictionary<Pos,string>();
    layers["entity"] = new Dictionary<Pos,string>();
    layers["area"] = new Dictionary<Pos,string>();
    layers["levelControl"] = new Dictionary<Pos,string>();

    paths = new Dictionary<Pos,string>();
    conn = new Dictionary<Pos,List<Pos>>();
    floorLines = new Dictionary<Pos,Tile.Dir>();
    deadMap = new Dictionary<Pos,int>();
    disableMap = new Dictionary<Pos,bool>();
    areaSwitch = new Dictionary<Pos,Action>();
    exitAreaSwitch = new Dictionary<Action,Action>();
    spaceGroupLookup = new Dictionary<Pos,SpaceGroup>();
    spaceGroups = new List<SpaceGroup>();

    tileLookup = new Dictionary<Pos,Tile>();

    // Only the first "level" element is read. Without one, every collection stays empty and the
    // name is never set.
    XmlNodeList levels = xml.GetElementsByTagName("level");
    XmlNode level = null;
    if (levels.Count > 0) {
      level = levels.Item(0);
    }

    if (level != null) {
      this.name = name;
      width = XmlConvert.ToInt32(level.Attributes.GetNamedItem("w").Value);
      height = XmlConvert.ToInt32(level.Attributes.GetNamedItem("h").Value);

      leftMost = new Pos(
        XmlConvert.ToInt32(level.Attributes.GetNamedItem("leftX").Value),
        XmlConvert.ToInt32(level.Attributes.GetNamedItem("leftY").Value)
      );
      rightMost = new Pos(
        XmlConvert.ToInt32(level.Attributes.GetNamedItem("rightX").Value),
        XmlConvert.ToInt32(level.Attributes.GetNamedItem("rightY").Value)
      );

      // A single pass over the level's children. A "path" element stores its pts string at (x, y).
      // A "conn" element links s and m in both directions without duplicates. Any other element is
      // treated as a run-length encoded tile layer named by the element.
      floorXtoY = Enumerable.Repeat<int>(int.MaxValue, width).ToArray();

      foreach (XmlNode layer in level.ChildNodes) {
        if (layer.Name == "path") {
          int x = XmlConvert.ToInt32(layer.Attributes.GetNamedItem("x").Value);
          int y = XmlConvert.ToInt32(layer.Attributes.GetNamedItem("y").Value);
          string pts = layer.Attributes.GetNamedItem("pts").Value;
          paths[new Pos(x,y)] = pts;
        } else if (layer.Name == "conn") {
          Pos s = new Pos(
            XmlConvert.ToInt32(layer.Attributes.GetNamedItem("sx").Value),
            XmlConvert.ToInt32(layer.Attributes.GetNamedItem("sy").Value)
          );
          Pos m = new Pos(
            XmlConvert.ToInt32(layer.Attributes.GetNamedItem("mx").Value),
            XmlConvert.ToInt32(layer.Attributes.GetNamedItem("my").Value)
          );
          if (!conn.ContainsKey(s)) {
            conn[s] = new List<Pos>() { m };
          } else if (!conn[s].Contains(m)) {
            conn[s].Add(m);
          }
          if (!conn.ContainsKey(m)) {
            conn[m] = new List<Pos>() { s };
          } else if (!conn[m].Contains(s)) {
            conn[m].Add(s);
          }
        } else {
          ReadLayerXml(layer.InnerText, layer.Name);
        }
      }

      // Example: with A:[B], B:[A,C], C:[B], AddTertiary for A yields A:[B,C] and adds A to C's
      // list.
      List<Pos> startPoints = conn.Keys.ToList();
      for (int i=0; i<startPoints.Count; i++) {
        AddTertiary(conn[startPoints[i]], startPoints[i]);
      }
      CreateMirror();
    }
  }

  public void Reset () {
    deadMap.Clear();
    disableMap.Clear();
    spaceGroups.ForEach((SpaceGroup s) => s.Reset());
  }

  /// <summary>
  /// Expands root in place into the whole group reachable from rootPos. The loop bound re-reads
  /// root.Count, so positions appended during the walk are visited too. Each newly added position
  /// also gets rootPos in its own list, which keeps the links symmetric.
  /// </summary>
  public void AddTertiary (List<Pos> root, Pos rootPos) {
    for (int i=0; i<root.Count; i++) {
      List<Pos> list = conn[root[i]];
      for (int j=0; j<list.Count; j++) {
        Pos p = list[j];
        if (!root.Contains(p) && p != rootPos) {
          root.Add(p);
          if (!conn[p].Contains(rootPos)) {
            conn[p].Add(rootPos);
          }
        }
      }
    }
  }

  /// <summary>
  /// Cells are filled row-major, wrapping at width. Each comma-separated token is "name" or
  /// "name:count". A name of "-" skips count cells, so with width 4, "-:5,Floor" places Floor at
  /// (1,1). An empty name advances one cell without storing anything.
  /// </summary>
  public void ReadLayerXml (string layerXml, string layerKey) {
    int x = 0;
    int y = 0;
    string[] split = layerXml.Split(new string[]{","},StringSplitOptions.None);
    for (int i=0; i<split.Length; i++) {
      string[] nameAndCount = split[i].Split(new string[]{":"},StringSplitOptions.None);
      int dupeCount = 0;
      if (nameAndCount.Length > 1) {
        dupeCount = Int32.Parse(nameAndCount[1]);
      } else {
        dupeCount = 1;
      }
      string name = nameAndCount[0];
      if (name == "-") {
        if (layerKey == "tile") {
          while (dupeCount > 0) {
            dupeCount--;
            x++;
            if (x >= width) {
              x -= width;
              y++;
            }
          }
        } else {
          x += dupeCount;
          while (x >= width) {
            x -= width;
            y++;
          }
        }
      } else {
        for (int d = 0; d < dupeCount; d++) {
          Pos pos = new Pos(x, y);
          if (name != string.Empty) {
            // On the floor layer, trailing '+' and '%' markers are dropped before storing. At most
            // eight are removed.
            if (layerKey == "floor") {
              int n = 0;
              while (name[name.Length - 1] == '+' || name[name.Length - 1] == '%') {
                name = name.Substring(0, name.Length - 1);
                if (n++ > 6) {
                  break;
                }
              }
            }
            layers[layerKey][pos] = name;
            // For Floor or Spikes, keeps the topmost cell in the column, since a smaller y
            // replaces a larger one.
            if (name == "Floor" || name == "Spikes") {
              if (floorXtoY[x] > y) {
                floorXtoY[x] = y;
              }
            } else if (name.Contains("Gem")) {
              gemsTotal++;
              string gem = name;
              int n = 0;
              while (gem[gem.Length - 1] == '+' || gem[gem.Length - 1] == '%') {
                gem = gem.Substring(0, gem.Length - 1);
                if (n++ > 6) {
                  break;
                }
              }
              if (PlayerPrefs.GetInt(this.name+pos+gem, 0) == 1) {
                gemsCollected++;
              }
            } else if (name.Contains("Player")) {
              checkpoint = pos;
            }
          }
          // Only cells that are written or stepped over here widen the row range; skipped "-" runs
          // do not.
          if (y < minY) { minY = y; }
          if (y > maxY) { maxY = y; }
          x++;
          if (x >= width) {
            x = 0;
            y++;
          }
        }
      }
    }
  }

  /// <summary>
  /// Adds the tiles for column x, layer by layer, scanning rows minY to maxY. Entity cells in
  /// disableMap are skipped. The rot and flippedX fields are set on this chunk just before each
  /// CreateTile call, which receives the chunk.
  /// </summary>
  public void GetStrip (List<Tile> strip, int x) {

    Pos pos = new Pos(x, 0);
    foreach (KeyValuePair<string, Dictionary<Pos,string>> kv in layers) {
      string layerKey = kv.Key;
      Dictionary<Pos,string> layer = kv.Value;
      for (int y = minY; y <= maxY; y++) {
        pos.y = y;
        if (layer.ContainsKey(pos)) {
          if (layerKey == "entity" && disableMap.ContainsKey(pos)) {
            continue;
          }
          string name = layer[pos];
          rot = 0;
          flippedX = false;
          // '%' markers are read only from the very end, before '+' markers. For example,
          // "Spikes++%" gives flippedX true and rot 2.
          while (name[name.Length - 1] == '%') {
            name = name.Substring(0, name.Length - 1);
            flippedX = true;
          }
          while (name[name.Length - 1] == '+') {
            name = name.Substring(0, name.Length - 1);
            rot++;
          }
          Tile t = Tile.CreateTile(name, pos, layerKey, this);
          // A Floor cell in column 0 also adds a Shame entry for this chunk.
          if (name == "Floor" && x == 0) {
            strip.Add(new Shame(this.name, pos, this));
          }
          if (t != null) {
            t.dir = dir;
            // Tiles flagged saveFromGarbage are created but left out of the strip.
            if (!t.saveFromGarbage) {
              strip.Add(t);
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Runs three passes. The first gives each Space cell a bitmask of the sides where its neighbour
  /// has a different name. For a lone SpaceA, that is every entry in DIRS. The second flood-fills
  /// the Space cells into groups. The third walks the floor surface from leftMost, painting mirror
  /// cells and marking the ends of spike runs.
  /// </summary>
  public void CreateMirror () {
    Dictionary<Pos,string> floor = layers["floor"];
    Dictionary<Pos,string> mirror = layers["mirror"];
    string name = string.Empty;
    Pos pos = new Pos();

    List<Pos> posList = floor.Keys.ToList();
    for (int i=0; i<posList.Count; i++) {
      pos = posList[i];
      name = floor[pos];
      if (name == "SpaceA" || name == "SpaceB" || name == "SpaceAOff" || name == "SpaceBOff") {
        Tile.Dir result = Tile.Dir.NONE;
        for (int p=0; p<Tile.DIRS.Length; p++) {
          Pos dirPos = pos.Dir(Tile.DIRS[p], 1);
          if (!floor.ContainsKey(dirPos) || floor[dirPos] != name) {
            result |= Tile.DIRS[p];
            if (dirPos.y < minY) { minY = dirPos.y; }
            if (dirPos.y > maxY) { maxY = dirPos.y; }
          }
        }
        if (result != 0) {
          floorLines[pos] = result;
        }
      }
    }
    for (int i=0; i<posList.Count; i++) {
      pos = posList[i];
      name = floor[pos];
      if (name == "SpaceA" || name == "SpaceAOff" || name == "SpaceB" || name == "SpaceBOff") {
        if (!spaceGroupLookup.ContainsKey(pos)) {
          spaceGroups.Add(new SpaceGroup(pos, name, floor, spaceGroupLookup));
        }
      }
    }

    // prevDir is the direction of travel and dir is the set of sides to paint at the next cell.
    // The walk stops when it has nowhere to go or after 1000 steps.
    name = floor[leftMost];
    pos = leftMost;
    bool spike = false;
    Tile.Dir prevDir = Tile.Dir.RIGHT;
    Tile.Dir dir = Tile.Dir.UP;
    int safe = 0;
    while (name != null && safe++ < 1000) {
      PaintMirror(pos, dir, floor, mirror);
      switch (prevDir) {
        // Moving right, stepping up is tried first, then stepping down, then going straight on.
        case Tile.Dir.RIGHT:
        if (floor.ContainsKey(pos.Dir(Tile.Dir.UP, 1))) {
          prevDir = Tile.Dir.UP;
          dir = Tile.Dir.LEFT;
          pos.Step(prevDir, 1);
          name = floor[pos];
          spike = false;
        } else if (floor.ContainsKey(pos.Dir(Tile.Dir.DOWN, 1))) {
          dir = Tile.Dir.UP | Tile.Dir.RIGHT;
          PaintMirror(pos, dir, floor, mirror);
          prevDir = Tile.Dir.DOWN;
          dir = Tile.Dir.NONE;
          pos.Step(prevDir, 1);
          name = floor[pos];
          spike = false;
        } else if (floor.ContainsKey(pos.Dir(prevDir, 1))) {
          // In a run such as Spikes, Spikes, Spikes followed by Floor, the first becomes
          // SpikesLeft and the last becomes SpikesRight. A lone spike becomes SpikesLeft only.
          if (!spike) {
            if (name == "Spikes") {
              floor[pos] = "SpikesLeft";
              spike = floor[pos.Dir(prevDir,1)] == "Spikes";
            }
          } else if (floor[pos.Dir(prevDir,1)] != "Spikes") {
            floor[pos] = "SpikesRight";
            spike = false;
          }
          pos.Step(prevDir, 1);
          name = floor[pos];
        } else {
          name = null;
        }
        break;
        case Tile.Dir.UP:
        if (floor.ContainsKey(pos.Dir(prevDir, 1))) {
          pos.Step(prevDir, 1);
          name = floor[pos];
        } else if (floor.ContainsKey(pos.Dir(Tile.Dir.RIGHT, 1))) {
          dir = Tile.Dir.UP | Tile.Dir.LEFT;
          PaintMirror(pos, dir, floor, mirror);
          prevDir = Tile.Dir.RIGHT;
          dir = Tile.Dir.UP;
          pos.Step(prevDir, 1);
          name = floor[pos];
        } else {
          dir = Tile.Dir.UP | Tile.Dir.RIGHT | Tile.Dir.LEFT;
          PaintMirror(pos, dir, floor, mirror);
          prevDir = Tile.Dir.DOWN;
          dir = Tile.Dir.RIGHT;
          pos.Step(prevDir, 1);
          name = floor[pos];
        }
        break;
        case Tile.Dir.DOWN:
        if(floor.ContainsKey(pos.Dir(prevDir, 1))) {
          PaintMirror(pos, Tile.Dir.RIGHT, floor, mirror);
          pos.Step(prevDir, 1);
          name = floor[pos];
        } else if (floor.ContainsKey(pos.Dir(Tile.Dir.RIGHT, 1))) {
          prevDir = Tile.Dir.RIGHT;
          dir = Tile.Dir.UP;
          pos.Step(prevDir, 1);
          name = floor[pos];
        } else {
          name = null;
        }
        break;
      }
    }
  }

  /// <summary>
  /// Writes mirrorName into B on each side flagged in d, but only where neither A nor B already has
  /// a cell. Existing cells are never overwritten. UP combined with RIGHT or LEFT also fills that
  /// upper diagonal. For example, UP|RIGHT paints above, above-right and right.
  /// </summary>
  public void PaintMirror(Pos pos, Tile.Dir d, Dictionary<Pos,string> A, Dictionary<Pos,string> B) {
    string mirrorName = "Floor"+Tile.World.B;
    Pos pos2 = new Pos();
    if ((d & Tile.Dir.UP) != 0) {
      pos2 = pos.Dir(Tile.Dir.UP,1);
      if (!A.ContainsKey(pos2) && !B.ContainsKey(pos2)) {
        B[pos2] = mirrorName;
        if (pos2.y < minY) { minY = pos2.y; }
        if (pos2.y > maxY) { maxY = pos2.y; }
      }
      if ((d & Tile.Dir.RIGHT) != 0) {
        pos2 = pos2.Dir(Tile.Dir.RIGHT,1);
        if (!A.ContainsKey(pos2) && !B.ContainsKey(pos2)) {
          B[pos2] = mirrorName;
          if (pos2.y < minY) { minY = pos2.y; }
          if (pos2.y > maxY) { maxY = pos2.y; }
        }
      }
      if ((d & Tile.Dir.LEFT) != 0) {
        pos2 = pos.Dir(Tile.Dir.LEFT,1).Dir(Tile.Dir.UP,1);
        if (!A.ContainsKey(pos2) && !B.ContainsKey(pos2)) {
          B[pos2] = mirrorName;
          if (pos2.y < minY) { minY = pos2.y; }
          if (pos2.y > maxY) { maxY = pos2.y; }
        }
      }
    }
    if ((d & Tile.Dir.RIGHT) != 0) {
      pos2 = pos.Dir(Tile.Dir.RIGHT,1);
      if (!A.ContainsKey(pos2) && !B.ContainsKey(pos2)) {
        B[pos2] = mirrorName;
        if (pos2.y < minY) { minY = pos2.y; }
        if (pos2.y > maxY) { maxY = pos2.y; }
      }
    }
    if ((d & Tile.Dir.DOWN) != 0) {
      pos2 = pos.Dir(Tile.Dir.DOWN,1);
      if (!A.ContainsKey(pos2) && !B.ContainsKey(pos2)) {
        B[pos2] = mirrorName;
        if (pos2.y < minY) { minY = pos2.y; }
        if (pos2.y > maxY) { maxY = pos2.y; }
      }
    }
    if ((d & Tile.Dir.LEFT) != 0) {
      pos2 = pos.Dir(Tile.Dir.LEFT,1);
      if (!A.ContainsKey(pos2) && !B.ContainsKey(pos2)) {
        B[pos2] = mirrorName;
        if (pos2.y < minY) { minY = pos2.y; }
        if (pos2.y > maxY) { maxY = pos2.y; }
      }
    }
  }

  /// <summary>
  /// An empty update removes the cell from its layer. Either way, the value is saved under name +
  /// layer + position, with an empty string recorded for removals.
  /// </summary>
  public void UpdateRef (Tile t, string update="") {
    if (update == string.Empty) {
      layers[t.layerKey].Remove(t.chunkPos);
    } else {
      layers[t.layerKey][t.chunkPos] = update;
    }
    PlayerPrefs.SetString(name+t.layerKey+t.chunkPos, update);
  }

  public void SetDead (Pos p) {
    // Records the spawn count at which this cell died. Reset clears it.
    deadMap[p] = Player.spawnCount;
  }

  public Pos GetPos () {
    return new Pos(x,y);
  }


  /// <summary>
  /// A connected region of identical Space cells. The id decides the default activity (off when it
  /// contains "Off") and the world (B when it contains "B").
  /// </summary>
  public class SpaceGroup {
    public string id;
    public Tile.World world;
    public List<Pos> spaces;
    public List<Space> spaceTiles;
    public bool active;
    public bool defaultActive;

    /// <summary>
    /// Breadth-first fill over the DIRS neighbours that share the seed's id. Every member is
    /// registered in lookup, so CreateMirror never starts a second group on a cell already claimed.
    /// The check map stops revisits. Past about 300 dequeues, it logs, calls Debug.Break and stops,
    /// leaving the group partial.
    /// </summary>
    public SpaceGroup (Pos seed, string id, Dictionary<Pos,string> spaceLayer, Dictionary<Pos,SpaceGroup> lookup) {
      this.id = id;
      spaces = new List<Pos>() { seed };
      spaceTiles = new List<Space>();
      active = defaultActive = !id.Contains("Off");
      world = (id.Contains("B") ? Tile.World.B : Tile.World.A);
      Dictionary<Pos,bool> check = new Dictionary<Pos,bool>() { {seed, true } };
      lookup[seed] = this;
      Queue<Pos> q = new Queue<Pos>();
      q.Enqueue(seed);
      int safe = 0;
      while (q.Count > 0) {
        Pos p = q.Dequeue();
        for (int i=0; i<Tile.DIRS.Length; i++) {
          Tile.Dir d = Tile.DIRS[i];
          Pos p2 = p.Dir(d, 1);
          if (!check.ContainsKey(p2)) {
            check[p2] = true;
            if (spaceLayer.ContainsKey(p2) && spaceLayer[p2] == id) {
              spaces.Add(p2);
              lookup[p2] = this;
              q.Enqueue(p2);
            }
          }
        }
        if (safe++ > 300) {
          Debug.Log("SpaceGroup broke while loop, "+q.Count+" still in queue");
          Debug.Break();
          break;
        }
      }
    }

    public void Toggle () { SetActive(!active); }

    /// <summary>
    /// Restores the default activity and forgets the registered Space tiles.
    /// </summary>
    public void Reset () {
      active = defaultActive;
      spaceTiles.Clear();
    }

    /// <summary>
    /// Toggles each registered tile only on a real change, so repeated calls with the same value do
    /// nothing.
    /// </summary>
    public void SetActive (bool state) {
      if (active == state) return;
      spaceTiles.ForEach((Space t) => t.Toggle());
      active = state;
    }
  }
}
