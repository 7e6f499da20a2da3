using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every level object: a level name built at a chunk position, with its game object,
/// renderers, colliders and animation. The statics hold the direction and world tables, the
/// physics layers and masks, and CreateTile, which maps the level names to the classes.
/// </summary>
public class Tile {

	[System.Flags]
	public enum Dir { NONE = 0, UP = 1, RIGHT = 2, DOWN = 4, LEFT = 8 }
	public enum World { A, B, C }
	[System.Flags]
	public enum Prop { NONE = 0, PUFFS = 1, STOMP_DEATH = 2, KILL_RUNNER = 4 }

	public static Map map;
	public static GameController gc;

	public static Dir[] DIRS = new Dir[] { Dir.UP, Dir.RIGHT, Dir.DOWN, Dir.LEFT };
	public const Dir ALL_DIRS = Dir.UP | Dir.RIGHT | Dir.DOWN | Dir.LEFT;

	public static Dictionary<Dir, Dir> FLIP_DIR = new Dictionary<Dir, Dir>() {
		{ Dir.NONE, Dir.NONE }, { Dir.UP, Dir.DOWN }, { Dir.DOWN, Dir.UP }, { Dir.RIGHT, Dir.LEFT }, { Dir.LEFT, Dir.RIGHT }
	};
	// The turns a pipe can take from a run in each direction.
	public static Dictionary<Dir, Dir> BRANCH_DIR = new Dictionary<Dir, Dir>() {
		{ Dir.NONE, Dir.NONE }, { Dir.UP, Dir.RIGHT | Dir.LEFT }, { Dir.DOWN, Dir.RIGHT | Dir.LEFT },
		{ Dir.RIGHT, Dir.UP | Dir.DOWN }, { Dir.LEFT, Dir.UP | Dir.DOWN }
	};
	public static Dictionary<World, World> FLIP_WORLD = new Dictionary<World, World>() {
		{ World.A, World.B }, { World.B, World.A }, { World.C, World.C }
	};
	public static Dictionary<Dir, string> DIR_TO_STRING = new Dictionary<Dir, string>() {
		{ Dir.NONE, "" }, { Dir.UP, "Up" }, { Dir.RIGHT, "Right" }, { Dir.DOWN, "Down" }, { Dir.LEFT, "Left" }
	};
	// Screen steps, so UP is +y here while a Pos steps up with y - 1.
	public static Dictionary<Dir, Vector3> DIR_TO_STEP = new Dictionary<Dir, Vector3>() {
		{ Dir.NONE, Vector3.zero }, { Dir.UP, new Vector3(0, 1) }, { Dir.RIGHT, new Vector3(1, 0) },
		{ Dir.DOWN, new Vector3(0, -1) }, { Dir.LEFT, new Vector3(-1, 0) }
	};
	// Gravity, and the up of everything, is mirrored in world B.
	public static Dictionary<World, float> WORLD_SCALE = new Dictionary<World, float>() {
		{ World.A, 1f }, { World.B, -1f }, { World.C, 1f }
	};
	public static Dictionary<World, Vector2> CAST_DIR = new Dictionary<World, Vector2>() {
		{ World.A, new Vector2(0, -1) }, { World.B, new Vector2(0, 1) }
	};
	public static Dictionary<World, string> music = new Dictionary<World, string>() {
		{ World.A, SoundManager.GAME_MUSIC_A }, { World.B, SoundManager.GAME_MUSIC_B }
	};
	// Offsets from the cell centre: the runner stands on the floor below its marker, and a pipe
	// piece fills the two by two cells right of and below its own.
	public static Dictionary<string, Vector3> specialCasePosition = new Dictionary<string, Vector3>() {
		{ "Player", new Vector3(0, -8) }, { "PipeA", new Vector3(8, -8) }, { "PipeB", new Vector3(8, -8) }
	};
	public static Color SHOW_COL = Color.white;
	public static Quaternion[] ROTATIONS;

	// Layers and masks, from Lib's masks.
	public static Dictionary<World, int> TILE_LAYER;
	public static Dictionary<World, int> FLOOR_LAYER;
	public static Dictionary<World, int> LEDGE_LAYER;
	public static Dictionary<World, int> PLAYER_LAYER;
	public static Dictionary<World, int> PLAYER_MASK;
	public static Dictionary<World, int> FLOOR_MASK;
	public static Dictionary<World, int> SWAP_BLOCK_MASK;
	public static Dictionary<World, int> BUMP_MASK;
	public static Dictionary<World, int> TILE_LEDGE_FLOOR_MASK;
	public static int detectorIndex;
	public static int playerSwapIndex;
	public static int tileCIndex;

	public string id;
	public int idN;
	public string name;
	public Pos pos;
	public Pos chunkPos;
	public Chunk chunk;
	public string layerKey;
	public World world;
	public Dir dir;
	public bool flippedX;
	public Prop prop;
	public GameObject gameObject;
	public Transform transform;
	public SpriteRenderer renderer;
	public List<SpriteRenderer> renderers;
	public Collider2D collider;
	public List<Collider2D> colliders;
	public PlatformEffector2D effector;
	public Dir effectorDir;
	public Anim anim;
	public Gfx gfx;
	public bool active;
	public bool saveFromGarbage;

	public Tile(string id, Pos p, string layerKey, Chunk chunk) {
		this.id = name = id;
		idN = TrailingNumber(id);
		this.chunk = chunk;
		this.layerKey = layerKey;
		chunkPos = p;
		pos = chunk.GetPos() + p;
		flippedX = chunk.flippedX;
		world = (layerKey.EndsWith("B") || layerKey == "mirror") ? World.B : World.A;
		SetWorldById();
		active = true;

		GetSprite();
		transform = gameObject.transform;
		transform.localRotation = ROTATIONS[chunk.rot & 3] * (flippedX ? Quaternion.Euler(0, 180, 0) : Quaternion.identity);
		map.allTiles.Add(this);
	}

	/// <summary>
	/// Builds the level name's object: its Lib prefab, or a sprite on a pooled renderer.
	/// </summary>
	public virtual void GetSprite() {
		Vector3 v = ScreenVec(pos);
		Vector3 special;
		if (specialCasePosition.TryGetValue(id.TrimEnd("0123456789".ToCharArray()), out special)) {
			v += special;
		}
		GameObject fab = Prefab();
		if (fab != null) {
			gameObject = Recycler.Get(v, fab, id, gc.anchor);
			renderer = gameObject.GetComponent<SpriteRenderer>();
		} else {
			renderer = Recycler.Get(v, Sprite(), "tile", id);
			gameObject = renderer.gameObject;
		}
	}

	GameObject Prefab() {
		Lib lib = Lib.inst;
		bool a = world == World.A;
		if (id == "Player") return lib.playerFab;
		if (id == "Checkpoint") return lib.checkpointFab;
		if (id == "EndCannon") return lib.endCannonFab;
		if (id.StartsWith("Bat")) return a ? lib.batAFab : lib.batBFab;
		if (id.StartsWith("Door")) return a ? lib.doorAFab : lib.doorBFab;
		if (id.StartsWith("Shooter")) return a ? lib.shooterAFab : lib.shooterBFab;
		if (id.StartsWith("StopPole")) return a ? lib.stopPoleAFab : lib.stopPoleBFab;
		if (id.StartsWith("Switch")) return a ? lib.switchAFab : lib.switchBFab;
		if (id.StartsWith("Spike") && !id.StartsWith("Spikes")) return a ? lib.spikeAFab : lib.spikeBFab;
		if (id.StartsWith("Pipe")) return (a ? lib.pipesA : lib.pipesB)[idN - 1];
		return null;
	}

	Sprite Sprite() {
		Lib lib = Lib.inst;
		bool a = world == World.A;
		if (id == "Floor" || id == "FloorB" || id.StartsWith("Spikes")) return a ? lib.groundA : lib.groundB;
		if (id.StartsWith("Wall")) return Nth(a ? lib.wallsA : lib.wallsB);
		if (id.StartsWith("Fill")) return Nth(a ? lib.fillsA : lib.fillsB);
		if (id.StartsWith("Ledge")) return a ? lib.ledgeA : lib.ledgeB;
		if (id.StartsWith("Cloud")) return Nth(a ? lib.backgroundA : lib.backgroundB);
		return lib.blank;
	}

	// The level name's number picks the sprite, 1 for the first.
	Sprite Nth(List<Sprite> list) {
		return list[Mathf.Clamp(idN - 1, 0, list.Count - 1)];
	}

	public static Tile CreateTile(string name, Pos p, string layerKey, Chunk chunk) {
		if (layerKey == "area") {
			AddAreaSwitch(name, p, chunk);
			return null;
		}
		Tile t = null;
		if (name == "Floor" || name == "FloorB") {
			t = new Tile(name, p, layerKey, chunk);
			t.AddFloor();
		} else if (name.StartsWith("Wall") || name.StartsWith("Fill")) {
			t = new Tile(name, p, layerKey, chunk);
			t.AddBox(TILE_LAYER[t.world]);
		} else if (name.StartsWith("Ledge")) {
			t = new Tile(name, p, layerKey, chunk);
			t.AddLedge();
		} else if (name.StartsWith("Spikes")) {
			t = new Spikes(name, p, chunk);
		} else if (name.StartsWith("Spike")) {
			t = new Spike(name, p, chunk);
		} else if (name.StartsWith("Space")) {
			t = new Space(name, p, chunk);
		} else if (name.StartsWith("Gem")) {
			t = new Gem(name, p, chunk);
		} else if (name.StartsWith("Bat")) {
			t = new Bat(name, p, chunk);
		} else if (name.StartsWith("Bird")) {
			t = new Bird(name, p, chunk);
		} else if (name.StartsWith("Cloud")) {
			t = new AnimTile(name, p, layerKey, chunk);
		} else if (name.StartsWith("Door")) {
			t = new Door(name, p, chunk);
		} else if (name.StartsWith("Pipe")) {
			t = new Pipe(name, p, chunk);
		} else if (name.StartsWith("Spring")) {
			t = new Spring(name, p, chunk);
		} else if (name.StartsWith("StopPole")) {
			t = new StopPole(name, p, chunk);
		} else if (name.StartsWith("Switch")) {
			t = new Switch(name, p, chunk);
		} else if (name.StartsWith("Mine")) {
			t = new Mine(name, p, chunk);
		} else if (name.StartsWith("Shooter")) {
			t = new Shooter(name, p, chunk);
		} else if (name == "EndCannon") {
			t = new EndCannon(p, chunk);
		} else if (name == "Player") {
			// A chunk's player marker is its checkpoint, hidden in the first chunk; the runner starts
			// at the marker of the checkpoint chunk.
			Checkpoint cp = Checkpoint.Create(p, chunk, chunk.index == 0);
			if (gc.player == null && chunk == Player.checkpointChunk) {
				gc.player = new Player(p, chunk, cp);
			}
			t = cp;
		}
		if (t != null) {
			chunk.tileLookup[p] = t;
		}
		return t;
	}

	/// <summary>
	/// Area cells push the camera's look up or down while the runner is inside them. Every cell
	/// shares the same actions, so moving within an area does not fire them again.
	/// </summary>
	static void AddAreaSwitch(string name, Pos p, Chunk chunk) {
		System.Action enter = null;
		if (name == "CamUp") {
			enter = PushCameraUp;
		} else if (name == "CamDown") {
			enter = PushCameraDown;
		}
		if (enter != null) {
			chunk.areaSwitch[p] = enter;
			chunk.exitAreaSwitch[enter] = ReleaseCamera;
		}
	}

	static void PushCameraUp() {
		gc.camControl.pushY = 1;
	}

	static void PushCameraDown() {
		gc.camControl.pushY = -1;
	}

	static void ReleaseCamera() {
		gc.camControl.pushY = 0;
	}

	/// <summary>
	/// Makes the tile a solid block of its world's floor, the floor line the runner walks on.
	/// </summary>
	public void AddFloor() {
		AddBox(FLOOR_LAYER[world]);
		prop |= Prop.PUFFS;
	}

	void AddBox(int layer) {
		collider = Recycler.Get(Vector3.zero, new Vector2(Map.SCALE, Map.SCALE), Vector2.zero, id, transform, layer);
		map.colliderTileLookup[collider] = this;
	}

	/// <summary>
	/// A ledge is a one-way platform: solid only to a runner of its world coming down onto it.
	/// World B's up is down, so its effector is turned over.
	/// </summary>
	void AddLedge() {
		effector = Recycler.Get(Vector3.zero, new Vector2(Map.SCALE, Map.SCALE), Vector2.zero, PLAYER_MASK[world], id, transform, LEDGE_LAYER[world]);
		effector.transform.localRotation = world == World.B ? Quaternion.Euler(0, 0, 180) : Quaternion.identity;
		effectorDir = world == World.B ? Dir.DOWN : Dir.UP;
		collider = effector.GetComponent<BoxCollider2D>();
		map.colliderTileLookup[collider] = this;
		prop |= Prop.PUFFS;
	}

	/// <summary>
	/// The key a tile's saved state is kept under: chunk name, chunk position and level name.
	/// </summary>
	public string ChunkString() {
		return chunk.name + chunkPos + id;
	}

	/// <summary>
	/// Reads the world from the level name: the first A or B that ends a word, e.g. "DoorBClosed",
	/// "PipeB7"; names without one keep the world they have.
	/// </summary>
	public void SetWorldById() {
		for (int i = 1; i < id.Length; i++) {
			if ((id[i] == 'A' || id[i] == 'B') && char.IsLower(id[i - 1])) {
				world = id[i] == 'A' ? World.A : World.B;
				return;
			}
		}
	}

	static int TrailingNumber(string s) {
		int start = s.Length;
		while (start > 0 && char.IsDigit(s[start - 1])) {
			start--;
		}
		return start < s.Length ? int.Parse(s.Substring(start)) : 0;
	}

	public virtual void SetWorld(World w) {
		world = w;
	}

	public virtual void SetLayer(GameObject obj, int layer) {
		obj.layer = layer;
		foreach (Transform child in obj.transform) {
			SetLayer(child.gameObject, layer);
		}
	}

	public bool Alive() {
		return !chunk.deadMap.ContainsKey(chunkPos);
	}

	/// <summary>
	/// A tile that died since the last reset comes back hidden when its strip is rebuilt.
	/// </summary>
	public void CheckDeadHide() {
		if (!Alive()) {
			gameObject.SetActive(false);
		}
	}

	public void FlapTrigger() {
		anim.SetScene("flap" + world);
	}

	public virtual void Death() {
		Kill();
	}

	public virtual void Reset() {
	}

	public virtual void GarbageCollect(bool pool = true) {
		Kill(pool);
	}

	/// <summary>
	/// Takes the tile out of the map's tables and hands its pooled parts back to the Recycler; a
	/// tile that is not pooled is destroyed with its object.
	/// </summary>
	public virtual void Kill(bool pool = true) {
		active = false;
		if (anim != null) {
			anim.active = false;
		}
		List<Collider2D> all = colliders != null ? new List<Collider2D>(colliders) : new List<Collider2D>();
		if (collider != null && !all.Contains(collider)) {
			all.Add(collider);
		}
		foreach (Collider2D c in all) {
			map.colliderTileLookup.Remove(c);
			map.RemoveColliderEnter(c);
			map.RemoveColliderExit(c);
			map.RemoveColliderStay(c);
			map.RemoveCollisionEnter(c);
			// Colliders of the tile's own object belong to its prefab; pooled ones sit on children,
			// a ledge's box on its pooled effector.
			if (c != null && c.gameObject != gameObject && effector == null) {
				Recycler.Put(c);
			}
		}
		if (effector != null) {
			Recycler.Put(effector);
		}
		if (renderers != null) {
			renderers.ForEach(r => Recycler.Put(r));
		}
		Tile t;
		if (chunk.tileLookup.TryGetValue(chunkPos, out t) && t == this) {
			chunk.tileLookup.Remove(chunkPos);
		}
		map.allTiles.Remove(this);
		if (pool) {
			Recycler.Put(renderer);
		} else {
			Object.Destroy(gameObject);
		}
	}

	public static Vector3 ScreenVec(Pos p) {
		return p.ToVector3() + Map.physOffset;
	}

	public static Pos PosVec(Vector3 v) {
		v -= Map.physOffset;
		return new Pos(Mathf.RoundToInt(v.x * Map.INV_SCALE), Mathf.RoundToInt(-v.y * Map.INV_SCALE));
	}

	public static Vector3 DirOffset(Dir d, float dist) {
		return DIR_TO_STEP[d] * dist;
	}

	/// <summary>
	/// Cuts dist down to whole steps of nibble, but never below min.
	/// </summary>
	public static float NibbleDist(float dist, float nibble, float min) {
		return Mathf.Max(min, Mathf.Floor(dist / nibble) * nibble);
	}

	/// <summary>
	/// Rotates the low bits of value by shift places, left for a positive shift: with the four
	/// direction bits, one place left turns UP into RIGHT.
	/// </summary>
	public static int RotateBits(int value, int shift, int mask, int bits) {
		shift = ((shift % bits) + bits) % bits;
		value &= mask;
		return ((value << shift) | (value >> (bits - shift))) & mask;
	}

	/// <summary>
	/// A chunk's rot counts quarter turns, anticlockwise as RotateBits turns pipe routes back.
	/// </summary>
	public static void InitRotationConstants() {
		ROTATIONS = new Quaternion[4];
		for (int i = 0; i < 4; i++) {
			ROTATIONS[i] = Quaternion.Euler(0, 0, 90 * i);
		}
	}

	/// <summary>
	/// Reads the layers from Lib's masks and keeps the worlds apart: a runner collides with its own
	/// world's tiles and with world C, and while swapping or in a pipe with no tile at all.
	/// </summary>
	public static void SetupWorldsAndMasking(Lib lib) {
		TILE_LAYER = Layers(lib.tileAMask, lib.tileBMask);
		TILE_LAYER[World.C] = LayerOf(lib.tileCMask);
		FLOOR_LAYER = Layers(lib.floorAMask, lib.floorBMask);
		LEDGE_LAYER = Layers(lib.ledgeAMask, lib.ledgeBMask);
		PLAYER_LAYER = Layers(lib.playerAMask, lib.playerBMask);
		PLAYER_MASK = Masks(lib.playerAMask, lib.playerBMask);
		FLOOR_MASK = Masks(lib.floorAMask, lib.floorBMask);
		SWAP_BLOCK_MASK = Masks(lib.swapBlockAMask, lib.swapBlockBMask);
		BUMP_MASK = Masks(lib.bumpAMask, lib.bumpBMask);
		TILE_LEDGE_FLOOR_MASK = Masks(lib.tileLedgeFloorAMask, lib.tileLedgeFloorBMask);
		detectorIndex = LayerOf(lib.detectorMask);
		tileCIndex = TILE_LAYER[World.C];
		playerSwapIndex = LayerMask.NameToLayer("PlayerSwap");

		foreach (World w in new World[] { World.A, World.B }) {
			World other = FLIP_WORLD[w];
			Physics2D.IgnoreLayerCollision(PLAYER_LAYER[w], TILE_LAYER[other]);
			Physics2D.IgnoreLayerCollision(PLAYER_LAYER[w], FLOOR_LAYER[other]);
			Physics2D.IgnoreLayerCollision(PLAYER_LAYER[w], LEDGE_LAYER[other]);
			Physics2D.IgnoreLayerCollision(playerSwapIndex, TILE_LAYER[w]);
			Physics2D.IgnoreLayerCollision(playerSwapIndex, FLOOR_LAYER[w]);
			Physics2D.IgnoreLayerCollision(playerSwapIndex, LEDGE_LAYER[w]);
		}
		Physics2D.IgnoreLayerCollision(playerSwapIndex, tileCIndex);
	}

	static Dictionary<World, int> Layers(LayerMask a, LayerMask b) {
		return new Dictionary<World, int>() { { World.A, LayerOf(a) }, { World.B, LayerOf(b) } };
	}

	static Dictionary<World, int> Masks(LayerMask a, LayerMask b) {
		return new Dictionary<World, int>() { { World.A, a.value }, { World.B, b.value } };
	}

	// The layer of a one-layer mask.
	static int LayerOf(LayerMask m) {
		int layer = 0;
		while (layer < 31 && (m.value & (1 << layer)) == 0) {
			layer++;
		}
		return layer;
	}
}
