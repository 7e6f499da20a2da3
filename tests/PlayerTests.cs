using UnityEngine;
using Xunit;

public class PlayerTests {

	[Fact]
	public void RunnerRunsOnTheFloorAndTurnsAtAWall() {
		Play.Start();
		Player p = Play.player;
		Play.Frames(30);
		Assert.True(p.stats.onFloor > 0);
		Assert.Equal(p.stats.baseSpeed, p.body.velocity.x);
		// The plateau of the first chunk rises two tiles at x = 18.
		Assert.True(Play.Until(() => p.facing == Tile.Dir.LEFT, 400));
		Assert.Equal(17, Play.Tile.x);
		Play.Frames(20);
		Assert.True(p.body.velocity.x < 0);
	}

	[Fact]
	public void QuickTurnsInAPitAndAStopPoleMakeTheRunnerWaitForAKey() {
		Play.Start();
		Player p = Play.player;
		// A one tile pit at x = 93 bounces the runner from wall to wall.
		Play.Place(91, -1);
		Assert.True(Play.Until(() => p.stats.turnStop, 200));
		Assert.Equal(93, Play.Tile.x);
		float x = p.transform.localPosition.x;
		Play.Frames(10);
		Assert.Equal(x, p.transform.localPosition.x);
		// In the middle of the pit too, a turn key leaves the runner alive.
		p.transform.localPosition = new Vector3(Tile.ScreenVec(new Pos(93, -1)).x, p.transform.localPosition.y);
		Play.Hold(KeyCode.LeftArrow, 2);
		Assert.True(p.active);
		Assert.False(p.stats.turnStop);
		Assert.Equal(Tile.Dir.LEFT, p.facing);

		// The stop pole at x = 78 stops the runner as it touches it.
		Play.Place(75, -1);
		p.facing = Tile.Dir.RIGHT;
		Assert.True(Play.Until(() => p.stats.turnStop, 200));
		Assert.Equal(77, Play.Tile.x);
		Assert.Contains(Engine.SoundLog, s => s.clip == "stop-sign");
	}

	[Fact]
	public void UpJumpsAboutThreeTilesAndLands() {
		Play.Start();
		Player p = Play.player;
		Play.Frames(10);
		float floor = p.transform.localPosition.y;
		Play.Press(KeyCode.UpArrow);
		float top = floor;
		Assert.True(Play.Until(() => { top = Mathf.Max(top, p.transform.localPosition.y); return p.stats.onFloor > 0 && p.body.velocity.y == 0; }, 60));
		Assert.InRange(top - floor, 40f, 56f);
		Assert.Equal(floor, p.transform.localPosition.y);
	}

	[Fact]
	public void ALedgeLetsTheRunnerJumpUpThroughItAndHoldsItsLanding() {
		Play.Start();
		Player p = Play.player;
		// A ledge two tiles over the floor at x = 90 and 91.
		Play.Place(89, -1);
		Play.Frames(1);
		Play.Press(KeyCode.UpArrow);
		Assert.True(Play.Until(() => p.body.velocity.y < 0, 30));
		Assert.True(Play.Until(() => p.stats.onFloor > 0, 30));
		Assert.Equal(Tile.ScreenVec(new Pos(0, -2)).y + 8, p.transform.localPosition.y);
		Assert.IsType<Tile>(p.floorTile);
		Assert.NotNull(p.floorTile.effector);
	}

	[Fact]
	public void DownSwapsThroughTheFloorLineAndUpSwapsBack() {
		Play.Start();
		Player p = Play.player;
		Play.Frames(10);
		float line = p.transform.localPosition.y;
		Play.Press(KeyCode.DownArrow);
		Assert.Equal(Player.State.SWAP, p.state);
		Assert.True(Play.Until(() => p.world == Tile.World.B && p.stats.onFloor > 0, 60));
		// World B hangs under the floor line with its gravity reversed.
		Assert.Equal(line, p.transform.localPosition.y);
		Assert.Equal(-1f, p.body.gravityScale);
		Assert.True(p.collider.bounds.max.y <= line);
		Assert.Equal("trackB", SoundManager.currentMusic);
		Play.Frames(10);
		Play.Press(KeyCode.UpArrow);
		Assert.True(Play.Until(() => p.world == Tile.World.A && p.stats.onFloor > 0, 60));
		Assert.True(p.collider.bounds.min.y >= line);
	}

	[Fact]
	public void ASwapInTheAirEasesThroughTheFloorToTheMirroredHeight() {
		Play.Start();
		Player p = Play.player;
		Play.Frames(10);
		float line = p.transform.localPosition.y;
		Play.Press(KeyCode.UpArrow);
		Play.Frames(8);
		float height = p.transform.localPosition.y - line;
		Play.Press(KeyCode.DownArrow);
		float low = line;
		bool between = false;
		Assert.True(Play.Until(() => {
			float y = p.transform.localPosition.y;
			between |= y > line && y < line + height;
			low = Mathf.Min(low, y);
			return p.state == Player.State.IDLE;
		}, 60));
		Assert.True(between);
		Assert.Equal(Tile.World.B, p.world);
		// The depth in world B is the height in world A, cut to whole half tiles.
		Assert.Equal(line - Tile.NibbleDist(height, 8f, height - 24f), low, 3);
	}

	[Fact]
	public void ATileOfWorldBUnderTheRunnerRefusesTheSwap() {
		Play.Start();
		Player p = Play.player;
		// A wall of world B hangs under the floor line at x = 70.
		Play.Place(70, -1);
		Play.Frames(2);
		Play.Press(KeyCode.DownArrow);
		Assert.True(Play.Until(() => p.state == Player.State.IDLE, 30));
		Assert.Equal(Tile.World.A, p.world);
		Assert.Contains(Engine.SoundLog, s => s.clip == "hit-solid");
	}

	[Fact]
	public void ASwipeSteersLikeTheArrowKeys() {
		Play.Start();
		Player p = Play.player;
		Play.Frames(10);
		Program.Swipe("left");
		Assert.Equal(Tile.Dir.LEFT, p.facing);
		Program.Swipe("down");
		Assert.Equal(Player.State.SWAP, p.state);
	}
}
