using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObjectTests {

	[Fact]
	public void GemsAreCountedSavedAndStayCollected() {
		Play.Start();
		Assert.True(Play.Until(() => GameController.gems == 3, 100));
		Assert.Equal(3, PlayerPrefs.GetInt("gems"));
		Assert.Equal(1, PlayerPrefs.GetInt("meadow(6,9)GemA"));
		Assert.Equal(3, Map.chunkList[0].gemsCollected);

		// A new game keeps the count, and the collected gems come back without a sensor.
		Play.Start(keepPrefs: Play.prefs);
		Assert.Equal(3, GameController.gems);
		Gem gem = Play.gc.map.allTiles.OfType<Gem>().First(g => g.chunkPos.x == 6);
		Assert.Null(gem.collider);
		Assert.Equal("collectedA", gem.anim.name);
		Play.Frames(60);
		Assert.Equal(3, GameController.gems);
	}

	[Fact]
	public void GemsCollectedWhileDebuggingAreNotSaved() {
		Play.Start(GameScene.Levels.Test);
		Assert.True(Play.Until(() => GameController.gems == 2, 100));
		Assert.True(Gem.tempCollect.ContainsKey("test0(8,9)GemA"));
		Assert.Equal(0, PlayerPrefs.GetInt("test0(8,9)GemA"));
	}

	[Fact]
	public void ALockedCheckpointIsUnlockedForItsCostAndANewGameStartsThere() {
		Play.Start();
		// The gem runs of works pay for the checkpoint of pipes, at x = 98.
		Play.Place(52, -1);
		Assert.True(Play.Until(() => GameController.gems == 16, 300));
		Play.Place(95, -1);
		Assert.True(Play.Until(() => PopUp.activePopUp != null, 100));
		Assert.Equal(PopUp.ID.CHECKPOINT_UNLOCK, PopUp.activePopUp.id);
		Assert.Equal(GameController.State.CHECKPOINT_PROMPT, Play.gc.state);
		Assert.True(Engine.Click(PopUp.activePopUp.unlockButton));
		Assert.Equal(1, GameController.gems);
		Assert.Equal(1, PlayerPrefs.GetInt("checkpoint:pipes"));
		Assert.Equal("pipes", PlayerPrefs.GetString("checkpoint"));
		Assert.Null(PopUp.activePopUp);
		Assert.Equal(GameController.State.IDLE, Play.gc.state);

		Play.Start(keepPrefs: Play.prefs);
		Assert.Equal("pipes", Player.checkpointChunk.name);
		Assert.Equal(new Pos(98, -1), Play.Tile);
	}

	[Fact]
	public void TheUnlockIsRefusedByADirectionKeyOrShortGemsAndGivenAtOnceWithAdsRemoved() {
		Play.Start();
		Play.Place(47, -1);
		Assert.True(Play.Until(() => PopUp.activePopUp != null, 100));
		Assert.False(PopUp.activePopUp.unlockButton.interactable);
		Assert.False(Engine.Click(PopUp.activePopUp.unlockButton));
		Play.Hold(KeyCode.RightArrow, 2);
		Assert.Null(PopUp.activePopUp);
		Assert.Equal(GameController.State.IDLE, Play.gc.state);
		Assert.Equal(0, PlayerPrefs.GetInt("checkpoint:works"));

		Play.Start();
		PlayerPrefs.SetString("AdsRemoved", "true");
		Play.Place(47, -1);
		Assert.True(Play.Until(() => PlayerPrefs.GetInt("checkpoint:works") == 1, 100));
		Assert.Null(PopUp.activePopUp);
		Assert.Equal(0, GameController.gems);
	}

	[Fact]
	public void ASwitchOpensItsDoorAndTurnsItsSpaceGroupOn() {
		Play.Start();
		// The switch at x = 58 is connected to the door at x = 68 and the space blocks at 62 to 64.
		Play.Place(55, -1);
		Door door = Play.Find<Door>("DoorAClosed");
		Space space = Play.Find<Space>("SpaceAOff");
		Assert.Equal(Door.State.CLOSED, door.state);
		Assert.False(space.collider.enabled);
		Assert.True(Play.Until(() => door.anim.name == "openA", 100));
		Assert.Equal(Door.State.OPEN, door.destState);
		Play.Frames(1);
		Assert.True(space.activated);
		Assert.True(space.collider.enabled);
		Assert.True(space.spaceGroup.active);
		Assert.Equal(0f, door.barrier.size.y);
		// The runner passes the open door.
		Assert.True(Play.Until(() => Play.Tile.x > 69, 200));

		// Turning the group off spares a monster inside a block; turning it on kills it.
		Bat bat = Play.gc.map.allTiles.OfType<Bat>().First(b => b.active);
		bat.transform.position = space.transform.position;
		space.spaceGroup.Toggle();
		Assert.False(space.activated);
		Assert.True(bat.gameObject.activeSelf);
		space.spaceGroup.Toggle();
		Assert.False(bat.gameObject.activeSelf);
	}

	[Fact]
	public void ASpringLaunchesARunnerThatLandsOnIt() {
		Play.Start();
		Player p = Play.player;
		// The spring at x = 110 sits below the drop at the end of the plateau.
		Play.Place(106, -3);
		float top = 0;
		Assert.True(Play.Until(() => { top = Mathf.Max(top, p.body.velocity.y); return Play.Tile.x > 113 && p.stats.onFloor > 0; }, 200));
		Assert.Equal(p.stats.jumpSpeed * p.stats.springRatio, top);
		Assert.Contains(Engine.SoundLog, s => s.clip == "spring");

		// Falling past its near edge, where only the leading foot is over it, the swap is refused
		// just above it.
		Spring spring = Play.Find<Spring>("SpringA");
		p.transform.localPosition = new Vector3(spring.collider.bounds.min.x - 21.5f, spring.collider.bounds.max.y + 85);
		p.body.velocity = Vector2.zero;
		Assert.True(Play.Until(() => !p.stats.canSwap, 12));
		Assert.Null(p.castFootLeft.collider);
	}

	[Fact]
	public void APipeCarriesTheRunnerFromItsEntranceToItsExit() {
		Play.Start();
		Player p = Play.player;
		// Entrance at x = 120, exit at x = 124, each two tiles wide.
		Play.Place(116, -1);
		Assert.True(Play.Until(() => p.state == Player.State.PIPE, 100));
		Assert.True(Play.Until(() => p.state == Player.State.IDLE, 200));
		Pipe exit = Play.gc.map.allTiles.OfType<Pipe>().First(t => t.idN == 8 && t.world == Tile.World.A);
		Assert.InRange(p.transform.localPosition.x, exit.transform.localPosition.x + 32 - p.stats.pipeSpeed, exit.transform.localPosition.x + 32);
		Assert.Equal(Tile.Dir.RIGHT, p.facing);
		Assert.True(Play.Until(() => p.stats.onFloor > 0, 30));
		// World B's spring at x = 139 is below the floor line.
		Assert.True(Play.Until(() => Play.Tile.x > 138, 150));
	}

	[Fact]
	public void ARunnerOfWorldBPassesUnderThePipeAndTheShooterOfWorldA() {
		Play.Start();
		Player p = Play.player;
		Play.Place(114, -1);
		Play.Frames(2);
		Play.Press(KeyCode.DownArrow);
		Assert.True(Play.Until(() => Play.Tile.x > 122, 150));
		Assert.Equal(Tile.World.B, p.world);
		Assert.Equal(Player.State.IDLE, p.state);

		Play.Start();
		Play.Place(156, -1);
		// World B's shooter at x = 170 would shoot it first.
		Play.Find<Shooter>("ShooterB").Death();
		Play.Frames(2);
		Play.Press(KeyCode.DownArrow);
		Assert.True(Play.Until(() => Play.Tile.x > 165, 200));
		Assert.True(Play.Find<Shooter>("ShooterA").Alive());
	}

	[Fact]
	public void TheEndCannonPlaysItsMovieAndThenEndsTheGame() {
		Play.Start();
		Player p = Play.player;
		// The shooter at x = 164 is stomped on the way.
		Play.Place(160, -1);
		Shooter shooter = Play.Find<Shooter>("ShooterA");
		p.transform.localPosition = shooter.transform.localPosition + new Vector3(0, 24);
		Assert.True(Play.Until(() => !shooter.Alive(), 30));
		Play.Place(178, -1);
		Assert.True(Play.Until(() => Play.gc.state == GameController.State.ENDING, 100));
		Assert.Equal(Player.State.ENDING, p.state);
		Assert.False(Play.gc.gameUI.gameObject.activeSelf);
		Assert.Contains(Achievements.iosIds[Achievements.ID.ENDING], GameServices.reportedAchievements);
		Assert.True(Play.Until(() => MovieUI.segue == "Title", 200));
		Assert.Contains(Engine.SoundLog, s => s.clip == "end-cannon-fire");
		// The movie scene is not part of the scripts, so the transition falls back to a new game.
		Assert.True(Play.Until(() => Play.gc.player != p, 100));
		Assert.Equal(GameController.State.IDLE, Play.gc.state);
		Assert.True(Play.gc.gameUI.gameObject.activeSelf);
		Assert.Empty(shooter.chunk.deadMap);
		Play.Frames(10);
		Assert.True(Play.gc.player.body.velocity.x > 0);
	}
}
