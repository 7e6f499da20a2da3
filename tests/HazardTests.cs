/*
 * Places the runner before hazards of the default levels with Play.Place and runs frames until it
 * or the hazard dies, checking where and how; Play.Start between cases gives each a fresh game.
 */
using UnityEngine;
using Xunit;

public class HazardTests {

	[Fact]
	public void SpikesOnTheFloorLineKillTheRunner() {
		Play.Start();
		Player p = Play.player;
		// Spikes at x = 34 and 35 of the first chunk.
		Play.Place(30, -1);
		Assert.True(Play.Until(() => !p.active, 200));
		// The runner dies within a tile before or on the spikes.
		Assert.InRange(Play.Tile.x, 33, 35);
		Assert.Contains(Engine.SoundLog, s => s.clip == "death");
	}

	[Fact]
	public void AMineKillsARunnerThatJumpsIntoIt() {
		Play.Start();
		Player p = Play.player;
		// A mine floats four tiles over x = 84.
		Play.Place(84, -1);
		Play.Frames(1);
		Play.Press(KeyCode.UpArrow);
		Assert.True(Play.Until(() => !p.active, 40));
	}

	[Fact]
	public void AShooterFiresBulletsThatKillTheRunner() {
		Play.Start();
		Player p = Play.player;
		Play.Place(150, -1);
		Shooter shooter = Play.Find<Shooter>("ShooterA");
		Assert.True(Play.Until(() => !p.active, 200));
		// The shooter faces the runner coming from the left.
		Assert.Equal(Tile.Dir.LEFT, shooter.facing);
		// Killed by a bullet long before reaching the shooter.
		Assert.True(shooter.transform.position.x - p.transform.position.x > 48);

		// World B's shooter, one tile below the floor line, hits a world-B runner the same way.
		Play.Start();
		p = Play.player;
		Play.Place(150, -1);
		Play.Frames(2);
		// The Down arrow puts the runner in world B.
		Play.Press(KeyCode.DownArrow);
		shooter = Play.Find<Shooter>("ShooterB");
		Assert.True(Play.Until(() => !p.active, 200));
		Assert.Equal(Tile.World.B, p.world);
		Assert.True(shooter.transform.position.x - p.transform.position.x > 48);
	}

	[Fact]
	public void ABatKillsFromTheSideAndDiesWhenStompedFromAbove() {
		Play.Start();
		Player p = Play.player;
		Play.Place(40, -1);
		Assert.True(Play.Until(() => !p.active, 200));
		Assert.True(Play.Find<Bat>("BatA").gameObject.activeSelf);

		Play.Start();
		p = Play.player;
		Play.Place(40, -1);
		Bat bat = Play.Find<Bat>("BatA");
		// Set 24 units above the bat, the runner lands on it from above instead of meeting its
		// side.
		p.transform.localPosition = bat.transform.localPosition + new Vector3(0, 24);
		Assert.True(Play.Until(() => !bat.gameObject.activeSelf, 30));
		Assert.True(p.active);
		Assert.True(p.body.velocity.y > 0);
		// The stomped bat's cell is recorded in its chunk's deadMap.
		Assert.True(bat.chunk.deadMap.ContainsKey(bat.chunkPos));
	}

	[Fact]
	public void GameOverCountsDownToAResetAndANewGameAtTheCheckpoint() {
		Play.Start();
		Player dead = Play.player;
		Play.Place(30, -1);
		Assert.True(Play.Until(() => !dead.active, 200));
		int frame = Play.gc.frameCount;
		Assert.True(Play.Until(() => Play.player != dead && Play.player != null, 200));
		// frameCount is back between 0 and 5, so the new game restarted it.
		Assert.InRange(Play.gc.frameCount, 0, 5);
		Assert.True(Play.player.active);
		Assert.Equal(2, Play.Tile.x);
	}
}
