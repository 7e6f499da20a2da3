/*
 * Checks level loading on small hand-written level XML, either parsed straight into a Chunk by
 * Parse or written to a temporary Resources folder and loaded as a whole game by Levels. Layer
 * text is run-length: name:n fills n cells, a - or an empty item skips one, and cells fill row by
 * row from (0, 0), wrapping at the level width. A + after a name turns it and a % flips it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the level data: chunk layers, connections, the mirror, space groups, the map's
/// strips and floor, switches, doors and pipes.
/// </summary>
public class ChunkTests {

	/// <summary>
	/// Builds a w by h level with its edge points at x = 0 and x = w - 1 on rows leftY and rightY,
	/// which the tests set to the floor's row at each edge.
	/// </summary>
	static string Level(int w, int h, int leftY, int rightY, string layers) {
		return "<level w='" + w + "' h='" + h + "' leftX='0' leftY='" + leftY + "' rightX='" + (w - 1) + "' rightY='" + rightY + "'>" + layers + "</level>";
	}

	/// <summary>
	/// A chunk read from XML, placed far right of the game's level so its tiles meet nothing.
	/// </summary>
	static Chunk Parse(string xml, string name = "t") {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		Chunk c = new Chunk(name, doc);
		c.x = 1000;
		return c;
	}

	static Pos P(int x, int y) {
		return new Pos(x, y);
	}

	/// <summary>
	/// Starts a game on these chunks, laid end to end by the chunk list, as the Resources levels
	/// are; the first one holds the Player marker.
	/// </summary>
	static Map Levels(params string[] chunks) {
		Play.Start();
		string dir = Path.Combine(Path.GetTempPath(), "levels-" + Guid.NewGuid());
		Directory.CreateDirectory(Path.Combine(dir, "Levels", "chunks"));
		File.WriteAllText(Path.Combine(dir, "Levels", "test.xml"), chunks[0]);
		string list = "";
		for (int i = 0; i < chunks.Length; i++) {
			File.WriteAllText(Path.Combine(dir, "Levels", "chunks", "c" + i + ".xml"), chunks[i]);
			list += "c" + i + "\n";
		}
		File.WriteAllText(Path.Combine(dir, "Levels", "chunk-list.txt"), list);
		// ResourcesPath must be set before PreprocessChunks and NewGame load the levels from it.
		Engine.ResourcesPath = dir;
		Map.PreprocessChunks();
		Play.gc.NewGame();
		// Paused, the game advances no frames, so the map changes only when a test calls
		// ChunkCheck.
		Play.gc.paused = true;
		return Play.gc.map;
	}

	[Fact]
	public void LayerRunsRepeatSkipAndWrapAtTheWidth() {
		Play.Start();
		// A gem is saved under its name without rotation or flip.
		PlayerPrefs.SetInt("t" + P(0, 3) + "GemA", 1);
		// Floor fills cells 12 and 13, (0, 3) and (1, 3); in entity, GemA:2 takes cells 3 and 4,
		// wrapping from (3, 0) to (0, 1), MineA is cell 10 at (2, 2), and after the skipped cell
		// 11 GemA+% is (0, 3).
		Chunk c = Parse(Level(4, 4, 3, 3,
			"<floor>-:12,Floor+%:2,-,Spikes</floor>" +
			"<entity>-:3,GemA:2,-:5,MineA,,GemA+%</entity>" +
			"<levelControl>-:6,Player</levelControl>"));
		Assert.Equal(new Dictionary<Pos, string>() {
			{ P(3, 0), "GemA" }, { P(0, 1), "GemA" }, { P(2, 2), "MineA" }, { P(0, 3), "GemA+%" }
		}, c.layers["entity"]);
		Assert.Equal(new Dictionary<Pos, string>() {
			{ P(0, 3), "Floor" }, { P(1, 3), "Floor" }, { P(3, 3), "Spikes" }
		}, c.layers["floor"]);
		// Each column's floor row, with int.MaxValue for column 2, which has none; the Spikes cell
		// counts as floor.
		Assert.Equal(new[] { 3, 3, int.MaxValue, 3 }, c.floorXtoY);
		Assert.Equal(3, c.gemsTotal);
		Assert.Equal(1, c.gemsCollected);
		Assert.Equal(P(2, 1), c.checkpoint);
		Assert.Equal(0, c.minY);
		Assert.Equal(3, c.maxY);

		// Every gem of a rotated run keeps its rotation.
		c = Parse(Level(4, 2, 1, 1, "<floor>-:4,Floor:4</floor><entity>GemA+:2</entity>"));
		Assert.Equal("GemA+", c.layers["entity"][P(0, 0)]);
		Assert.Equal("GemA+", c.layers["entity"][P(1, 0)]);
	}

	[Fact]
	public void ConnectionsAreMadeSymmetricAcrossEveryLinkOfAGroup() {
		Play.Start();
		Chunk c = Parse(Level(8, 2, 1, 1, "<floor>-:8,Floor:8</floor>" +
			"<conn sx='1' sy='1' mx='2' my='1'/><conn sx='1' sy='1' mx='3' my='1'/>" +
			"<conn sx='5' sy='1' mx='3' my='1'/><conn sx='2' sy='1' mx='1' my='1'/>" +
			"<conn sx='6' sy='0' mx='7' my='0'/>"));
		// Links 1-2, 1-3 and 5-3 join these four cells, so each lists the other three; the
		// repeated 2-1 link adds no second entry.
		Pos[] group = { P(1, 1), P(2, 1), P(3, 1), P(5, 1) };
		foreach (Pos p in group) {
			Assert.Equal(3, c.conn[p].Count);
			Assert.Equal(group.Where(o => o != p).OrderBy(o => o.x), c.conn[p].OrderBy(o => o.x));
		}
		Assert.Equal(new[] { P(7, 0) }, c.conn[P(6, 0)]);
		Assert.Equal(new[] { P(6, 0) }, c.conn[P(7, 0)]);
		Assert.Equal(6, c.conn.Count);
	}

	static void AssertMirror(Chunk c, params Pos[] cells) {
		Assert.Equal(cells.OrderBy(p => p.y).ThenBy(p => p.x), c.layers["mirror"].Keys.OrderBy(p => p.y).ThenBy(p => p.x));
		Assert.All(c.layers["mirror"].Values, v => Assert.Equal("FloorB", v));
	}

	[Fact]
	public void MirrorIsPaintedAboveTheFloorLineAndAroundStepsUpAndDown() {
		Play.Start();
		AssertMirror(Parse(Level(4, 3, 2, 2, "<floor>-:8,Floor:4</floor>")),
			P(0, 1), P(1, 1), P(2, 1), P(3, 1));
		// Floor tops are row 2 at x = 0 and row 1 at x = 1 to 3; the mirror takes row 0 above the
		// high floor and rows 0 and 1 over the low column beside the step.
		Chunk up = Parse(Level(4, 3, 2, 1, "<floor>-:4,-,Floor:3,Floor:2</floor>"));
		AssertMirror(up, P(0, 0), P(1, 0), P(2, 0), P(3, 0), P(0, 1));
		Assert.Equal(0, up.minY);
		// Here the floor drops from row 1 to row 2 at x = 2, so column 2, at the foot of the step,
		// gets rows 0 and 1 and column 3 only row 1.
		AssertMirror(Parse(Level(4, 3, 1, 2, "<floor>-:4,Floor:2,-:2,-,Floor:3</floor>")),
			P(0, 0), P(1, 0), P(2, 0), P(2, 1), P(3, 1));
	}

	static string[] FloorRow(Chunk c, int w, int y) {
		return Enumerable.Range(0, w).Select(x => c.layers["floor"][P(x, y)]).ToArray();
	}

	[Fact]
	public void SpikeRunsGetALeftAndARightEnd() {
		Play.Start();
		Chunk c = Parse(Level(7, 2, 1, 1, "<floor>-:7,Floor,Spikes:3,Floor,Spikes:2</floor>"));
		// Each spike run's first cell becomes SpikesLeft and its last SpikesRight, except the run
		// that meets the right edge, whose last cell stays Spikes.
		Assert.Equal(new[] { "Floor", "SpikesLeft", "Spikes", "SpikesRight", "Floor", "SpikesLeft", "Spikes" }, FloorRow(c, 7, 1));

		// A single spike leaves the floor after it alone.
		c = Parse(Level(4, 2, 1, 1, "<floor>-:4,Floor,Spikes,Floor:2</floor>"));
		Assert.Equal("Floor", c.layers["floor"][P(2, 1)]);
		Assert.Equal("Floor", c.layers["floor"][P(3, 1)]);
	}

	[Fact]
	public void SpaceGroupsFillByTheExactNameAndToggleTheirBlocksTogether() {
		Play.Start();
		// Cells: SpaceA (1, 0); Floor (0, 2); SpaceA (1, 2) and (2, 2); SpaceAOff (3, 2) and (3,
		// 3); SpaceB (4, 2); Floor (5, 2).
		Chunk c = Parse(Level(6, 4, 2, 2,
			"<floor>-,SpaceA,-:10,Floor,SpaceA:2,SpaceAOff,SpaceB,Floor,-:3,SpaceAOff,-:2</floor>"));
		Chunk.SpaceGroup a = c.spaceGroupLookup[P(1, 2)];
		Chunk.SpaceGroup off = c.spaceGroupLookup[P(3, 2)];
		// Four groups, since only touching cells of the same name join: SpaceA (2, 2) and
		// SpaceAOff (3, 2) touch but stay apart.
		Assert.Equal(4, c.spaceGroups.Count);
		Assert.Same(a, c.spaceGroupLookup[P(2, 2)]);
		Assert.NotSame(a, c.spaceGroupLookup[P(1, 0)]);
		Assert.Same(off, c.spaceGroupLookup[P(3, 3)]);
		Assert.Equal(new[] { P(3, 2), P(3, 3) }, off.spaces);
		Assert.True(a.active);
		Assert.False(off.active);
		Assert.Equal(Tile.World.A, off.world);
		Assert.Equal(Tile.World.B, c.spaceGroupLookup[P(4, 2)].world);
		// floorLines marks the sides that face out of the group: (1, 2) lacks RIGHT because (2, 2)
		// shares its group, and (2, 2) lacks LEFT.
		Assert.Equal(Tile.Dir.UP | Tile.Dir.DOWN | Tile.Dir.LEFT, c.floorLines[P(1, 2)]);
		Assert.Equal(Tile.Dir.UP | Tile.Dir.RIGHT | Tile.Dir.DOWN, c.floorLines[P(2, 2)]);
		Assert.False(c.floorLines.ContainsKey(P(0, 2)));

		Space s1 = (Space)Tile.CreateTile("SpaceAOff", P(3, 2), "floor", c);
		Space s2 = (Space)Tile.CreateTile("SpaceAOff", P(3, 3), "floor", c);
		Assert.False(s1.collider.enabled);
		off.Toggle();
		Assert.True(off.active);
		Assert.True(s1.activated && s2.activated && s1.collider.enabled && s2.collider.enabled);
		off.SetActive(true);
		Assert.True(s1.activated && s2.activated);
		off.SetActive(false);
		Assert.False(s1.activated || s2.activated || s1.collider.enabled);
		Assert.True(a.active);
		off.Toggle();
		c.Reset();
		Assert.False(off.active);
	}

	static string Flat(int w, string entity = "") {
		return Level(w, 4, 3, 3, "<floor>-:" + 3 * w + ",Floor:" + w + "</floor>" + entity);
	}

	static Tile Column(Map map, int x) {
		return map.allTiles.Find(t => t.id == "Floor" && t.pos.x == x);
	}

	[Fact]
	public void StripsFollowTheCameraAtMostAHundredAPassAndStopAtTheMapsEnd() {
		// Three 48-wide chunks give columns 0 to 143; the Player marker, cell 98, is (2, 2) of the
		// first.
		Map map = Levels(Flat(48, "<levelControl>-:98,Player</levelControl>"), Flat(48), Flat(48));
		Transform cam = Play.gc.cam.transform;
		Tile first = Column(map, 0);
		Assert.Equal(-1, map.leftX);
		int startRight = map.rightX;

		// At 16 units a column this puts the camera at column 150.
		cam.position = new Vector3(150 * 16, 0, -10);
		map.ChunkCheck();
		// One pass moves each edge at most 100 columns: rightX by 100, leftX from -1 to 99.
		Assert.Equal(startRight + 100, map.rightX);
		Assert.Equal(99, map.leftX);
		map.ChunkCheck();
		// A second pass brings leftX to 118, 32 columns behind the camera.
		Assert.Equal(118, map.leftX);
		Assert.Equal(map.rightX - 119, map.strips.Count);
		Assert.NotNull(Column(map, 142));
		Assert.All(map.allTiles, t => Assert.True(t.pos.x < 144));
		Assert.False(first.active);
		Assert.DoesNotContain(first, map.allTiles);

		cam.position = new Vector3(100 * 16, 0, -10);
		map.ChunkCheck();
		// Back at column 100 the edges sit 32 either side, at 68 and 132, and the 63 strips hold
		// columns 69 to 131.
		Assert.Equal(132, map.rightX);
		Assert.Equal(68, map.leftX);
		Assert.Equal(63, map.strips.Count);
		Assert.All(map.strips.First.Value, t => Assert.Equal(69, t.pos.x));
		Assert.Null(Column(map, 68));
		Assert.NotNull(Column(map, 69));
		Assert.NotNull(Column(map, 131));
		Assert.Null(Column(map, 132));
	}

	[Fact]
	public void TheLastColumnOfTheMapGetsItsStrip() {
		Map map = Levels(Flat(8, "<levelControl>-:18,Player</levelControl>"), Flat(8));
		Assert.NotNull(Column(map, 0));
		Assert.NotNull(Column(map, 15));
	}

	[Fact]
	public void FloorHeightsFollowEachChunksPlaceAcrossChunks() {
		// The first chunk steps up; the second meets its right floor lower in its own rows.
		Map map = Levels(
			Level(4, 4, 3, 2, "<floor>-:10,Floor:2,Floor:2</floor><levelControl>-:4,Player</levelControl>"),
			Level(4, 6, 5, 5, "<floor>-:20,Floor:4</floor>"),
			Level(4, 4, 3, 3, "<floor>-:12,Floor,Floor,Floor,Floor</floor>"));
		Assert.Equal(new[] { 0, 4, 8 }, Map.chunkList.Select(c => c.x));
		// Each chunk's leftY row meets the previous chunk's rightY row: the first puts row 3 at 0,
		// so y = -3 and its right floor is -3 + 2 = -1; then -1 - 5 = -6 and -6 + 5 - 3 = -4.
		Assert.Equal(new[] { -3, -6, -4 }, Map.chunkList.Select(c => c.y));
		// Height is the chunk's y plus the column's floor row: column 1 is -3 + 3 = 0, column 5 is
		// -6 + 5 = -1.
		Assert.Equal(0, map.GetFloorY(1));
		Assert.Equal(-1, map.GetFloorY(2));
		Assert.Equal(-1, map.GetFloorY(5));
		Assert.Equal(-1, map.GetFloorY(11));
		Assert.Equal(Map.NO_FLOOR, map.GetFloorY(12));
		Assert.Equal(Map.NO_FLOOR, map.GetFloorY(-1));
		map.GetChunkAt(0, 1);
		Assert.Equal(new[] { 0, -1, -1, -1, -1, -1, -1 }, map.GetFloorY(1, 7));
		// Columns 10 to 13: the third chunk's -1 twice, then 0 for the two past the map's end.
		Assert.Equal(new[] { -1, -1, 0, 0 }, map.GetFloorY(10, 4));
	}

	[Fact]
	public void ASwitchTurnsOnTheTilesConnectedToItInItsOwnChunk() {
		Play.Start();
		// Both switch cells link to the door cell (3, 2), making one connection group.
		string xml = Flat(8, "<conn sx='1' sy='2' mx='3' my='2'/><conn sx='5' sy='2' mx='3' my='2'/>");
		Chunk c = Parse(xml);
		Chunk other = Parse(xml, "u");
		Map map = Play.gc.map;
		Switch s1 = (Switch)Tile.CreateTile("SwitchA", P(1, 2), "entity", c);
		Switch s2 = (Switch)Tile.CreateTile("SwitchA", P(5, 2), "entity", c);
		Door door = (Door)Tile.CreateTile("DoorAClosed", P(3, 2), "entity", c);
		Door otherDoor = (Door)Tile.CreateTile("DoorAClosed", P(3, 2), "entity", other);
		Assert.False(map.GetSwitchSetting(door));

		map.ToggleSwitch(s1);
		Assert.True(map.GetSwitchSetting(s1));
		Assert.False(map.GetSwitchSetting(s2));
		Assert.True(map.GetSwitchSetting(door));
		Assert.False(map.GetSwitchSetting(otherDoor));
		map.ToggleSwitch(s2);
		map.ToggleSwitch(s1);
		Assert.False(map.GetSwitchSetting(s1));
		Assert.True(map.GetSwitchSetting(door));
		map.ToggleSwitch(s2);
		Assert.False(map.GetSwitchSetting(door));

		// A door built while its switch is on starts the other way round.
		map.ToggleSwitch(s1);
		Door rebuilt = (Door)Tile.CreateTile("DoorAClosed", P(3, 2), "entity", c);
		Assert.Equal(Door.State.OPEN, rebuilt.state);
		Assert.Equal(0f, rebuilt.barrier.size.y);
		Assert.Equal(Door.State.CLOSED, otherDoor.state);
	}

	static void Step(Door d, int frames) {
		for (int i = 0; i < frames; i++) {
			d.anim.Main();
			d.Main();
		}
	}

	[Fact]
	public void DoorNamesToggleAndTheBarrierFollowsTheOpeningAndClosingFrames() {
		Assert.Equal("DoorAClosed", Door.ToggleDoor("DoorAOpen"));
		Assert.Equal("DoorBOpen", Door.ToggleDoor("DoorBClosed"));
		Assert.Equal("DoorAClosed%", Door.ToggleDoor("DoorAOpen%"));
		Assert.Equal("DoorBOpen+", Door.ToggleDoor("DoorBClosed+"));

		Play.Start();
		// Door art of 19 frames, as HEIGHT / SIZE_STEP asks.
		List<Sprite> frames = Enumerable.Repeat(Lib.inst.blank, 19).ToList();
		Lib.inst.doorAOpening = frames;
		Lib.inst.doorAClosing = frames;
		Lib.Init(Lib.inst);
		Door d = (Door)Tile.CreateTile("DoorAClosed", P(2, 2), "entity", Parse(Flat(4)));
		Assert.Equal(new Vector2(16, 96), d.barrier.size);
		Assert.Equal(-72f, d.barrier.offset.y);

		d.SwitchToggle(false);
		Assert.Equal(Door.State.OPENING, d.state);
		Step(d, 4);
		// Four frames take 20 off the height and raise the offset by half that, -72 + 10 = -62, so
		// the top edge stays at -24 while the bottom rises.
		Assert.Equal(76f, d.barrier.size.y);
		Assert.Equal(-62f, d.barrier.offset.y);
		Step(d, 15);
		Assert.Equal("openA", d.anim.name);
		Assert.Equal(0f, d.barrier.size.y);
		Assert.Equal(-24f, d.barrier.offset.y);

		d.SwitchToggle(false);
		Assert.Equal(Door.State.CLOSING, d.state);
		Step(d, 3);
		Assert.Equal(20f, d.barrier.size.y);
		Assert.Equal(-34.5f, d.barrier.offset.y);
		Step(d, 16);
		Assert.Equal("closedA", d.anim.name);
		Assert.Equal(96f, d.barrier.size.y);
		Assert.Equal(-72f, d.barrier.offset.y);
	}

	[Fact]
	public void PipesRouteByWorldThenFlipThenRotation() {
		Play.Start();
		Chunk c = Parse(Level(9, 2, 1, 1, "<floor>-:9,Floor:9</floor>" +
			"<entity>PipeA5,PipeA5%,PipeA5+,PipeA5+%,PipeB5,PipeA1+%,PipeA7,PipeA7+%,PipeA8++</entity>"));
		for (int x = 0; x < 9; x++) {
			c.GetStrip(new List<Tile>(), x);
		}
		Func<int, Pipe> pipe = x => (Pipe)c.tileLookup[P(x, 0)];
		Tile.Dir U = Tile.Dir.UP, R = Tile.Dir.RIGHT, D = Tile.Dir.DOWN, L = Tile.Dir.LEFT;
		// PipeA5 runs DOWN and LEFT; % gives DOWN and RIGHT; + turns DOWN to RIGHT and LEFT to
		// DOWN; +% flips first and then turns, giving RIGHT and UP, where the other order would
		// give LEFT and DOWN; world B turns DOWN into UP.
		Assert.Equal(new[] { D | L, D | R, R | D, U | R, U | L, U | D, R | L, U | D, R | L },
			Enumerable.Range(0, 9).Select(x => pipe(x).pipeDir));
		Assert.Equal(L, pipe(6).entryDir);
		// Entry turns with the pipe: PipeA7 enters from LEFT, and +% flips that to RIGHT, then
		// turns it to UP.
		Assert.Equal(U, pipe(7).entryDir);
		Assert.Equal(L, pipe(8).entryDir);
		Assert.Equal(Tile.Dir.NONE, pipe(0).entryDir);
		Assert.True(pipe(0).isCorner);
		Assert.False(pipe(5).isCorner);
	}
}
