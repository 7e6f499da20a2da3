/*
 * Starts the game from each GameScene.Levels source and checks which chunks Map.chunkList holds,
 * their costs, gems and places, and how strips are built around the camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests {

	[Fact]
	public void ReleaseLoadsTheResourceChunksInListOrderWithCostsPassedOn() {
		Play.Start();
		Assert.Equal(new[] { "meadow", "works", "pipes", "finale" }, Map.chunkList.Select(c => c.name));
		// "works+5" adds 5 to the chunk after it.
		Assert.Equal(new[] { 10, 10, 15, 10 }, Map.chunkList.Select(c => c.checkpointCost));
		// The gems before each checkpoint pay for it.
		Assert.Equal(new[] { 12, 16, 10, 0 }, Map.chunkList.Select(c => c.gemsTotal));
		// Chunks sit end to end, 48 columns apart.
		Assert.Equal(new[] { 0, 48, 96, 144 }, Map.chunkList.Select(c => c.x));
		Assert.NotNull(Play.player);
		Assert.Equal(Map.chunkList[0], Player.checkpointChunk);
	}

	[Fact]
	public void FolderLoadsTheEditorLevelsAndSkipsUnknownNames() {
		Play.Start(GameScene.Levels.Folder);
		Assert.Equal(new[] { "plain", "ledge" }, Map.chunkList.Select(c => c.name));
		// The cost on the unknown name "nowhere+2" passes on to the chunk after it.
		Assert.Equal(new[] { 10, 12 }, Map.chunkList.Select(c => c.checkpointCost));
	}

	[Fact]
	public void TestLevelIsTheOnlyChunkWhileDebugging() {
		Play.Start(GameScene.Levels.Test);
		Assert.Equal(new[] { "test0" }, Map.chunkList.Select(c => c.name));
		// With only the test chunk loaded, even column 100 maps to it.
		Assert.Same(Map.testChunk, Play.gc.map.GetChunkAt(100, 1));
	}

	[Fact]
	public void StripsAroundTheCameraHoldTheTiles() {
		Play.Start();
		Map map = Play.gc.map;
		// The camera's column, rounded up from its x times INV_SCALE.
		int camX = Mathf.CeilToInt(Play.gc.cam.transform.position.x * Map.INV_SCALE);
		Assert.Equal(-1, map.leftX);
		Assert.Equal(camX + Map.LOOK_TILES, map.rightX);
		// Strips hold the columns strictly between leftX and rightX, so column -1 has none.
		Assert.Equal(map.rightX - map.leftX - 1, map.strips.Count);
		Assert.Contains(map.allTiles, t => t.id == "Floor");
		Assert.Contains(map.allTiles, t => t.id == "FloorB");
	}
}
