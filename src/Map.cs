/*
 * The map holds the level as chunks laid side by side. The static PreprocessChunks must run before
 * a Map is built: it loads the chunk XML, orders the chunks by a list file, and gives each one its
 * x and y offsets. The constructor links the static map references, creates the registries, and
 * places the strip window at the checkpoint. ChunkCheck then loads and unloads one-column strips
 * of tiles around the camera. Tiles register collider callbacks keyed by collider, area triggers
 * keyed by Pos, and switch states keyed by chunk name plus position string.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

public class Map {

	public static bool firstPlay = true;

	public delegate void AreaTrigger(Tile t);
	public delegate void PassCollider(Collider2D c);
	public delegate void PassCollision(Collision2D c);

	/// <summary>
	/// Pixels per tile column; INV_SCALE is its reciprocal, 1/16.
	/// </summary>
	public const float SCALE = 16f;
	public const float INV_SCALE = 0.0625f;
	public static GameController gc;
	public static Pos playerStart;
	public static Vector3 camStart;
	public static string name;
	public static int width = 0;
	public static int height = 0;
	public static int totalGems = 0;
	public static int totalCheckpointCosts = 0;
	public List<Actor> actors;
	public List<Anim> anims;
	public List<Anim> floorAnims;
	public Dictionary<Pos, List<AreaTrigger>> areaTriggers;

	public List<Tile> allTiles;
	/// <summary>
	/// One list per loaded column, covering the columns leftX+1 through rightX-1 in order, so First
	/// is the leftmost loaded column.
	/// </summary>
	public LinkedList<List<Tile>> strips;
	public int stripCount;

	// current colored floor tiles
	public List<Tile> floorsA;
	public List<Tile> floorsB;
	public Tile.Dir stripSide;

	// tile switches
	public Dictionary<string, bool> switchSettings;
	// bounding of dynamic strip generation
	public int leftX;
	public int rightX;
	public int birdSfxTriggerCount;
	/// <summary>
	/// Index of the chunk that the last GetChunkAt call found; chunk searches start here.
	/// </summary>
	public int chunkLook;
	/// <summary>
	/// Summed by ProtectPhys and subtracted from the camera position in ChunkCheck before the
	/// camera column is worked out.
	/// </summary>
	public static Vector3 physOffset;
	public List<Shame> shameList;

	public Dictionary<Collider2D, Tile> colliderTileLookup;
	public Dictionary<Collider2D, PassCollider> colliderEnters;
	public Dictionary<Collider2D, PassCollider> colliderExits;
	public Dictionary<Collider2D, PassCollider> colliderStays;
	public Dictionary<Collider2D, PassCollision> collisionEnters;

	public static List<XmlDocument> xmls;
	public static List<TextAsset> texts;
	public static XmlDocument testXml;
	public static Chunk testChunk;
	public static Dictionary<string, Chunk> chunks;
	public static List<Chunk> chunkList = new List<Chunk>();
	public static Dictionary<string, int> checkpointCosts;

	/// <summary>
	/// Set by PreprocessChunks to ceil(CameraControl.WIDTH / 16).
	/// </summary>
	public static int SCREEN_STRIPS = 0;
	public static int CHECKPOINT_BUFFER = 0;
	public const int PROTECT_PHYS_TILES = 50;
	/// <summary>
	/// 50 tiles times 16 gives 800.
	/// </summary>
	public const float PROTECT_PHYS_DIST = PROTECT_PHYS_TILES * SCALE;
	/// <summary>
	/// Returned by GetFloorY when no chunk covers the column.
	/// </summary>
	public const int NO_FLOOR = int.MinValue;
	/// <summary>
	/// ChunkCheck keeps strips loaded within this many columns on each side of the camera column.
	/// </summary>
	public const int LOOK_TILES = 32;
	public const int CHECKPOINT_COST = 10;

	public Map() {

		// link globals
		Tile.map = this;
		// The static links are set before ChunkCheck runs, so tiles built during it can reach this
		// map.
		Chunk.map = this;
		PlayerStats.map = this;

		// default no player
		gc.player = null;
		
		// setup data structures
		actors = new List<Actor>();
		anims = new List<Anim>();
		floorAnims = new List<Anim>();
		areaTriggers = new Dictionary<Pos, List<AreaTrigger>>();
		allTiles = new List<Tile>();
		strips = new LinkedList<List<Tile>>();

		colliderEnters = new Dictionary<Collider2D, PassCollider>();
		colliderExits = new Dictionary<Collider2D, PassCollider>();
		colliderStays = new Dictionary<Collider2D, PassCollider>();
		collisionEnters = new Dictionary<Collider2D, PassCollision>();
		colliderTileLookup = new Dictionary<Collider2D, Tile>();

		shameList = new List<Shame>();
		switchSettings = new Dictionary<string, bool>();

		rightX = 0;
		leftX = -1;
		// Starts the window at the checkpoint's absolute column, with leftX = rightX - 1 so the
		// window starts empty. A chunk at x 120 with its checkpoint at 5 gives rightX 125 and
		// leftX 124, and ChunkCheck fills outward from there.
		if(Player.checkpointChunk != null) {
			Chunk c = Player.checkpointChunk;
			rightX = c.checkpoint.x + c.GetPos().x;
			leftX = rightX - 1;
		}

		floorsA = new List<Tile>();
		floorsB = new List<Tile>();

		ChunkCheck();

		stripCount = 0;
		// gc.player was set to null above, so this shows the noPlayer UI unless something during
		// ChunkCheck assigned a player.
		if(gc.player == null) {
			gc.gameUI.noPlayer.SetActive(true);
		}
	}

	public static void PreprocessChunks() {
		xmls = new List<XmlDocument>();
		texts = new List<TextAsset>();
		chunks = new Dictionary<string, Chunk>();
		chunkList = new List<Chunk>();
		checkpointCosts = new Dictionary<string, int>();

		XmlDocument xml = new XmlDocument();
		TextAsset text = null;
		bool custom = GameController.editor;

		// Number of 16-pixel columns needed to span the camera width.
		SCREEN_STRIPS = Mathf.CeilToInt(CameraControl.WIDTH * Map.INV_SCALE);

		CHECKPOINT_BUFFER = SCREEN_STRIPS;

		totalGems = 0;

		int thisChunkCost = 0;
		int nextChunkCost = 0;

		// In this branch every .xml file in the levels folder next to the data path becomes a
		// chunk named after the file, and chunk-list.txt sets the order.
		if(GameController.inst != null && GameController.inst.chunkListTest == true) {
			Debug.Log(Application.dataPath);
			string dataPath = Application.dataPath + "/../levels/";
			string dataUrl = "file://" + dataPath;
			// single chunk files
			DirectoryInfo levelDirectoryInfo = new DirectoryInfo(dataPath);
			FileInfo[] files = levelDirectoryInfo.GetFiles();
			foreach(FileInfo file in files) {
				if(file.Name.ToLower().Substring(file.Name.Length - 4) == ".xml") {
					string chunkName = file.Name.Substring(0, file.Name.Length - 4);
					WWW www = new WWW(dataUrl + file.Name);
					// Waits synchronously until the request finishes.
					while(!www.isDone) { }
					if(www.error == null) {
						// A single XmlDocument is reloaded for each file before it is passed to
						// the Chunk constructor.
						xml.LoadXml(www.text);
						Chunk c = new Chunk(chunkName, xml);
						chunks[chunkName] = c;
					}
				}
			}

			// chunk list
			WWW chunkListWww = new WWW(dataUrl + "chunk-list.txt");
			while(!chunkListWww.isDone) { }
			if(chunkListWww.error == null) {
				// Each line names one chunk, with an optional "+N" suffix. N is added to the
				// checkpointCost of the next listed line, not this one: the lines "a+3" and "b"
				// add 3 to b. Int32.Parse throws if N is not an integer.
				string[] levelNames = chunkListWww.text.Split('\n');
				for(int i = 0; i < levelNames.Length; i++) {
					string chunkName = levelNames[i].Trim();
					if(chunkName.IndexOf("+") > -1) {
						string costString = chunkName.Substring(chunkName.IndexOf("+") + 1);
						nextChunkCost = Int32.Parse(costString);
						chunkName = chunkName.Substring(0, chunkName.IndexOf("+"));
					} else {
						nextChunkCost = 0;
					}
					// Unknown names are logged and skipped, but the carried cost still moves on to
					// the following line.
					if(chunks.ContainsKey(chunkName)) {
						Chunk c = chunks[chunkName];
						c.index = chunkList.Count;
						c.checkpointCost += thisChunkCost;
						totalGems += c.gemsTotal;
						chunkList.Add(c);
						Debug.Log("total gems:" + totalGems);
					} else {
						Debug.Log("COULD NOT LOAD: " + chunkName);
					}
					thisChunkCost = nextChunkCost;
				}
			}

			
			Checkpoint.UnlockAt(0);

		} else {

			// Only a Windows player tries levels/test.xml. A failed load, or any other platform,
			// clears custom, so the built-in Levels/test resource is used instead.
			if(Application.platform == RuntimePlatform.WindowsPlayer) {
				string path = "file://" + Application.dataPath + "/../levels/test.xml";
				WWW www = new WWW(path);
				while(!www.isDone) { }
				if(www.error == null) {
					xml.LoadXml(www.text);
				} else {
					custom = false;
				}
			} else {
				custom = false;
			}

			if(!custom) {
				Debug.Log("editor load failed, default to internal");
				if(text == null) {
					Debug.Log("loaded test level");
					text = (TextAsset)Resources.Load("Levels/test", typeof(TextAsset));
				} else {
					Debug.Log("loaded game level: " + text.name);
				}

				xml.LoadXml(text.text);
			}
				   			
			// Debug mode builds a single chunk named test0 from that document and makes it the
			// whole chunk list.
			if(GameController.inst != null && GameController.inst.debugging) {
				Chunk testChunk = new Chunk("test0",xml);
				chunks["test0"] = testChunk;
				Map.testChunk = testChunk;
				// This local list shadows the static field and is then assigned to it.
				List<Chunk> chunkList = new List<Chunk>();
				chunkList.Add(Map.testChunk);
				Map.chunkList = chunkList;
			} else {
				// Otherwise every text asset in Levels/chunks becomes a chunk named after the
				// asset.
				TextAsset[] chunkTextAssets = Resources.LoadAll<TextAsset>("Levels/chunks");
				foreach(TextAsset textAsset in chunkTextAssets) {
					xml.LoadXml(textAsset.text);
					Chunk c = new Chunk(textAsset.name, xml);
					chunks[textAsset.name] = c;
				}
			}

			// Same list format and cost carry-over as the chunk-list.txt branch.
			if(GameController.inst == null || !GameController.inst.debugging) {
				TextAsset chunkListTextAsset = Resources.Load<TextAsset>("Levels/chunk-list");
				string[] chunkNames = chunkListTextAsset.text.Split('\n');
				for(int i = 0; i < chunkNames.Length; i++) {
					string chunkName = chunkNames[i].Trim();
					if(chunkName.IndexOf("+") > -1) {
						string costString = chunkName.Substring(chunkName.IndexOf("+") + 1);
						nextChunkCost = Int32.Parse(costString);
						chunkName = chunkName.Substring(0, chunkName.IndexOf("+"));
					} else {
						nextChunkCost = 0;
					}
					if(chunks.ContainsKey(chunkName)) {
						Chunk c = chunks[chunkName];
						c.index = chunkList.Count;
						c.checkpointCost += thisChunkCost;
						totalGems += c.gemsTotal;
						chunkList.Add(c);
					} else {
						Debug.Log("COULD NOT LOAD: " + chunkName);
					}
					thisChunkCost = nextChunkCost;
				}

				Checkpoint.UnlockAt(0);
			}

		}

		Debug.Log("total gems:" + totalGems);
		// Places the chunks left to right and shifts each one vertically so its leftMost floor
		// meets the previous chunk's rightMost. For example, chunk 0 (width 40, leftMost.y 2,
		// rightMost.y 5) gets x 0 and y -2, which leaves prevY at 3. Chunk 1 (leftMost.y 1) then
		// gets x 40 and y 2, so both joining points sit at 3.
		int leftTile = 0;

		int prevY = 0;

		width = 0;
		for(int i = 0; i < chunkList.Count; i++) {
			Chunk chunk = chunkList[i];
			chunk.x = leftTile;
			chunk.y = prevY - chunk.leftMost.y;
			prevY += chunk.rightMost.y - chunk.leftMost.y;
			chunk.index = i;
			leftTile += chunk.width;
			width += chunk.width;
		}
	}

	/// <summary>
	/// In debug mode without chunkListTest, this returns testChunk for any x. Otherwise it searches
	/// circularly from chunkLook in steps of searchDir, wrapping at either end. With 5 chunks,
	/// chunkLook 0 and searchDir -1, it visits 0, 4, 3, 2, 1. On a hit it updates chunkLook; if no
	/// chunk covers x it returns null.
	/// </summary>
	public Chunk GetChunkAt(int x, int searchDir) {
		if(gc.debugging && !gc.chunkListTest) {
			return testChunk;
		} else {
			for(int i = 0; i < chunkList.Count; i++) {
				int chunkIndex = chunkLook + i * searchDir;
				if(chunkIndex < 0) {
					chunkIndex += chunkList.Count;
				}
				if(chunkIndex >= chunkList.Count) {
					chunkIndex -= chunkList.Count;
				}
				Chunk c = chunkList[chunkIndex];
				if(x >= c.x && x < c.x + c.width) {
					chunkLook = c.index;
					return c;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same forward circular search but leaves chunkLook unchanged. The result is
	/// absolute: the chunk's y plus its local floor height at that column.
	/// </summary>
	public int GetFloorY(int x) {
		for(int i = 0; i < chunkList.Count; i++) {
			int chunkIndex = chunkLook + i;
			if(chunkIndex < 0) {
				chunkIndex += chunkList.Count;
			}
			if(chunkIndex >= chunkList.Count) {
				chunkIndex -= chunkList.Count;
			}
			Chunk c = chunkList[chunkIndex];
			if(x >= c.x && x < c.x + c.width) {
				return c.y + c.floorXtoY[x - c.x];
			}
		}
		return NO_FLOOR;
	}

	/// <summary>
	/// Makes one circular pass over the chunks from chunkLook, filling consecutive columns from x
	/// while they fall inside the current chunk. Slots that no chunk filled keep the array default
	/// 0.
	/// </summary>
	public int[] GetFloorY(int x, int length) {
		int[] floorYS = new int[length];
		int floorYSindex = 0;
		while(floorYSindex < length) {
			for(int i = 0; i < chunkList.Count; i++) {
				int chunkIndex = chunkLook + i;
				if(chunkIndex < 0) {
					chunkIndex += chunkList.Count;
				}
				if(chunkIndex >= chunkList.Count) {
					chunkIndex -= chunkList.Count;
				}
				Chunk c = chunkList[chunkIndex];
				while(floorYSindex < length && x >= c.x && x < c.x + c.width) {
					floorYS[floorYSindex] = c.y + c.floorXtoY[x - c.x];
					floorYSindex++;
					x++;
				}
			}
			break;
		}
		return floorYS;
	}

	/// <summary>
	/// Accepts x positions between the screen positions of columns leftX and rightX, widened by 8
	/// pixels on each side.
	/// </summary>
	public bool OnMap(Vector3 v) {
		Vector3 left = Tile.ScreenVec(new Pos(leftX,0));
		Vector3 right = Tile.ScreenVec(new Pos(rightX,0));
		return (v.x >= left.x-8f && v.x < right.x+8f);
	}

	public void ChunkCheck() {
		int iterations = 0;
		Vector3 v = gc.camControl.cam.transform.position - physOffset;
		// Camera column: with x 800 and no offset, ox is 50 and the target window is columns 18 to
		// 82.
		int ox = Mathf.CeilToInt(v.x * INV_SCALE);
		int right = ox + LOOK_TILES;
		int left = ox - LOOK_TILES;
		stripSide = Tile.Dir.RIGHT;
		iterations = 0;
		// Each side grows or shrinks one column per step, and each loop is capped at 100 steps per
		// call. Growth on the right stops at the total map width; growth on the left stops at -1.
		while(right > rightX && rightX < width && iterations++ < 100) {
			List<Tile> strip = new List<Tile>();
			Chunk newChunk = GetChunkAt(rightX, 1);
			newChunk.GetStrip(strip, rightX - newChunk.x);
			strips.AddLast(strip);
			rightX++;
		}
		iterations = 0;
		// Removed strips garbage-collect their tiles that are still active.
		while(right < rightX && iterations++ < 100) {
			List<Tile> strip = strips.Last.Value;
			strips.RemoveLast();
			strip.ForEach(t => { if(t.active) { t.GarbageCollect(); } });
			rightX--;
		}
		stripSide = Tile.Dir.LEFT;
		iterations = 0;
		// stripSide records which side is being built while these strips are created.
		while(left < leftX && leftX > -1 && iterations++ < 100) {
			List<Tile> strip = new List<Tile>();
			Chunk newChunk = GetChunkAt(leftX, -1);
			newChunk.GetStrip(strip, leftX - newChunk.x);
			strips.AddFirst(strip);
			leftX--;
		}
		iterations = 0;
		while(left > leftX && iterations++ < 100) {
			List<Tile> strip = strips.First.Value;
			strips.RemoveFirst();
			strip.ForEach(t => { if(t.active) { t.GarbageCollect(); } });
			leftX++;
		}

		// Walks backwards so that RemoveAt does not skip entries.
		for(int i = floorAnims.Count-1; i > -1 ; --i) {
			if(!floorAnims[i].active) {
				floorAnims.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Adds v to the static offset that ChunkCheck subtracts from the camera position.
	/// </summary>
	public void ProtectPhys(Vector3 v) {
		physOffset = physOffset + v;
	}

	/// <summary>
	/// Active floor animations, except those named "off", switch to the idle scene of world w at a
	/// random frame.
	/// </summary>
	public void FlipFloorAnims(Tile.World w) {
		floorAnims.ForEach(a => {
			if(a.active && a.name != "off") {
				a.SetScene("idle" + w, push:false);
				a.SetFrame(Rng.GetFloat(a.scene.frames.Length));
			}
		});
	}

	/// <summary>
	/// Clears all switch states and the frame count, then resets every chunk and every tile.
	/// </summary>
	public void Reset() {
		switchSettings.Clear();
		gc.frameCount = 0;
		foreach(Chunk c in chunkList) {
			c.Reset();
		}
		allTiles.ForEach(t => t.Reset());
	}

	public void AddAreaTrigger(Pos p, AreaTrigger call) {
		if(areaTriggers.ContainsKey(p)) {
			areaTriggers[p].Add(call);
		} else {
			areaTriggers[p] = new List<AreaTrigger>() { call };
		}
	}
	/// <summary>
	/// With a null call, or when only one callback remains, this removes the whole entry for p,
	/// even if the remaining callback differs from call.
	/// </summary>
	public void RemoveAreaTrigger(Pos p, AreaTrigger call = null) {
		if(areaTriggers.ContainsKey(p)) {
			if(call == null || areaTriggers[p].Count == 1) {
				areaTriggers.Remove(p);
			} else {
				areaTriggers[p].Remove(call);
			}
		}
	}

	/// <summary>
	/// A missing id counts as false, so the first toggle sets it to true.
	/// </summary>
	public void ToggleSwitch(Switch s) {
		bool setting = false;
		string id = s.SwitchId();
		switchSettings.TryGetValue(id, out setting);
		setting = !setting;
		switchSettings[id] = setting;
	}

	/// <summary>
	/// A Switch reads its own state. Any other tile reads true if any position it is connected to
	/// holds an on switch, and stops at the first one found. Keys are the chunk name followed by
	/// the position's string form.
	/// </summary>
	public bool GetSwitchSetting(Tile t) {
		bool setting = false;
		Chunk c = t.chunk;
		Pos p = t.chunkPos;
		if(t is Switch) {
			switchSettings.TryGetValue(c.name + p, out setting);
		} else {
			if(c.conn.ContainsKey(p)) {
				List<Pos> poss = c.conn[p];
				for(int i = 0; i < poss.Count; i++) {
					switchSettings.TryGetValue(c.name + poss[i], out setting);
					if(setting) {
						break;
					}
				}
			}
		}
		return setting;
	}

	/// <summary>
	/// Returns the first connected tile whose runtime type exactly matches t's type, or null.
	/// </summary>
	public Tile GetConnected(Tile t) {
		Chunk c = t.chunk;
		Pos p = t.chunkPos;
		Type type = t.GetType();
		if(c.conn.ContainsKey(p)) {
			List<Pos> poss = c.conn[p];
			for(int i = 0; i < poss.Count; i++) {
				if(c.tileLookup.ContainsKey(poss[i]) && c.tileLookup[poss[i]].GetType() == type) {
					return c.tileLookup[poss[i]];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Relies on shameList being sorted by x. It returns the last entry left of the player, or null
	/// if none is.
	/// </summary>
	public Shame GetCurrentShame() {
		Shame lastShame = null;
		for(int i = 0; i < shameList.Count; i++) {
			if(shameList[i].transform.localPosition.x < gc.player.transform.localPosition.x) {
				lastShame = shameList[i];
			} else {
				break;
			}
		}
		return lastShame;
	}

	/// <summary>
	/// x of the first tile in the leftmost loaded strip; lastX does the same for the rightmost
	/// strip.
	/// </summary>
	public float firstX() {
		return strips.First.Value[0].transform.localPosition.x;
	}

	public float lastX() {
		return strips.Last.Value[0].transform.localPosition.x;
	}

	/// <summary>
	/// A positive delayScene blanks the sprite and stores the delay. Every Anim made here is added
	/// to the anims list.
	/// </summary>
	public Anim AddAnim(SpriteRenderer renderer, Dictionary<string, AnimScene> scenes, string sceneSet = "idle", bool destroyOnFinish = false, int delayScene = 0, bool noDefaultTrans = false) {
		Anim anim = new Anim(renderer, scenes, sceneSet, noDefaultTrans);
		anim.destroyOnFinish = destroyOnFinish;
		if(delayScene > 0) {
			renderer.sprite = Lib.inst.blank;
			anim.sceneDelay = delayScene;
		}
		anims.Add(anim);
		return anim;
	}

	/// <summary>
	/// Uses a pooled renderer, and the animation is flagged to be destroyed when it finishes.
	/// </summary>
	public Anim TempAnim(Vector3 v, string name, Dictionary<string, AnimScene> scenes, string sceneSet = "idle", int delayScene = 0, float zPos = 0f, string layer = "tile") {
		SpriteRenderer renderer = Recycler.Get(v, Lib.inst.blank, layer, name);
		return AddAnim(renderer, scenes, sceneSet, true, delayScene, false);
	}

	public Vector3 ScreenVec(Vector3 v) {
		//parent class flips y when instantiating, need to account to maintain compatibility
		return new Vector3(v.x, -v.y, v.z);
	}

	/// <summary>
	/// Each collider holds one callback, so adding again replaces the previous one.
	/// </summary>
	public void AddColliderEnter(Collider2D c, PassCollider call) {
		colliderEnters[c] = call;
	}

	public void AddColliderExit(Collider2D c, PassCollider call) {
		colliderExits[c] = call;
	}

	public void AddColliderStay(Collider2D c, PassCollider call) {
		colliderStays[c] = call;
	}

	public void RemoveColliderEnter(Collider2D c) {
		colliderEnters.Remove(c);
	}

	public void RemoveColliderExit(Collider2D c) {
		colliderExits.Remove(c);
	}

	public void RemoveColliderStay(Collider2D c) {
		colliderStays.Remove(c);
	}

	public void AddCollisionEnter(Collider2D c, PassCollision call) {
		collisionEnters[c] = call;
	}

	public void RemoveCollisionEnter(Collider2D c) {
		collisionEnters.Remove(c);
	}

	public Tile.Dir CollisionSide(Collision2D c) {
		return Tile.Dir.NONE;
	}

}
