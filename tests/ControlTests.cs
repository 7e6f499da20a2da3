/*
 * Drives the game with key presses and pop-up clicks, then checks pausing, restarting, quitting
 * and the sound settings. Sounds are read from Engine.SoundLog past a mark taken before the
 * action, and loops from SoundManager's playing, fadingSounds and freeChannels tables.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ControlTests {

	[Fact]
	public void PFreezesTheGameUnderThePausePopUpAndEscapeGoesOn() {
		Play.Start();
		Play.Frames(5);
		Play.Press(KeyCode.P);
		Assert.True(Play.gc.paused);
		Assert.Equal(PopUp.ID.PAUSE, PopUp.activePopUp.id);
		int frame = Play.gc.frameCount;
		Vector3 at = Play.player.transform.localPosition;
		Play.Frames(10);
		// While paused, neither frameCount nor the runner's position moves over ten frames.
		Assert.Equal(frame, Play.gc.frameCount);
		Assert.Equal(at, Play.player.transform.localPosition);
		Play.Press(KeyCode.Escape);
		Assert.False(Play.gc.paused);
		Assert.Null(PopUp.activePopUp);
		Play.Frames(2);
		Assert.Equal(frame + 2, Play.gc.frameCount);
	}

	[Fact]
	public void ThePausePopUpRestartsAndResetKeyStartsANewGame() {
		Play.Start();
		Player first = Play.player;
		Play.Press(KeyCode.P);
		Assert.True(Engine.Click(PopUp.activePopUp.restartButton));
		// A restart builds a new Player, so the test waits for the reference to change.
		Assert.True(Play.Until(() => Play.player != first, 60));
		Assert.False(Play.gc.paused);

		Player second = Play.player;
		Play.Frames(20);
		Play.Press(KeyCode.R);
		Assert.True(Play.Until(() => Play.player != second, 60));
		// A reset starts the runner back at tile x = 2.
		Assert.Equal(2, Play.Tile.x);
	}

	[Fact]
	public void ThePausePopUpQuitsToANewGameWithTheLevelAsNew() {
		Play.Start();
		// The switch at x = 58 turns the space blocks of works on.
		Play.Place(55, -1);
		Chunk.SpaceGroup blocks = Play.Chunk("works").spaceGroups.First(g => g.id == "SpaceAOff");
		Assert.True(Play.Until(() => blocks.active, 100));
		Player first = Play.player;
		Play.Press(KeyCode.P);
		Assert.True(Engine.Click(PopUp.activePopUp.quitButton));
		Assert.True(Play.Until(() => Play.player != first, 60));
		// The new game rebuilds the level, so the group the switch turned on reads off again.
		Assert.False(blocks.active);
	}

	[Fact]
	public void ZeroMutesTheSoundsAndTheSettingIsSaved() {
		Play.Start();
		Play.Press(KeyCode.Alpha0);
		Assert.True(SoundManager.muteSfx);
		Assert.Equal(1, PlayerPrefs.GetInt("muteSfx"));
		int played = Engine.SoundLog.Count;
		Play.Press(KeyCode.UpArrow);
		Play.Frames(30);
		// No jump sound is logged after the mute, though the Up arrow was pressed and frames ran.
		Assert.DoesNotContain(Engine.SoundLog.Skip(played), s => s.clip == "jump");

		Play.Start(keepPrefs: Play.prefs);
		Assert.True(SoundManager.muteSfx);
	}

	[Fact]
	public void QueuedSoundsPlayOnceAFrameAtTheLoudestVolumeAsked() {
		Play.Start();
		Play.Frames(1);
		int played = Engine.SoundLog.Count;
		SoundManager.QueueSound("gem1", 0.2f);
		SoundManager.QueueSound("gem1", 0.6f);
		SoundManager.QueueSound("gem1", 0.4f);
		// Within a group only the loudest of its sounds plays.
		SoundManager.QueueSound("gem2", 0.3f, "gems");
		SoundManager.QueueSound("gem3", 0.5f, "gems");
		SoundManager.QueueSound("no-such-sound");
		SoundManager.PlayQueue();
		var plays = Engine.SoundLog.Skip(played).ToList();
		// Of six requests two play: gem1 once at the loudest of 0.2, 0.6 and 0.4, gem3 as the
		// louder of the gems group, and the unknown name nothing.
		Assert.Equal(2, plays.Count);
		Assert.Contains(plays, s => s.clip == "gem1" && s.volume == 0.6f * SoundManager.masterVolume);
		Assert.Contains(plays, s => s.clip == "gem3");
	}

	[Fact]
	public void LoopsFadeStepByStepAndKeepTheirChannels() {
		Play.Start();
		SoundManager.PlayLoop("gem1");
		AudioSource first = SoundManager.playing["gem1"].source;
		// A fade down to a lower level steps there from the full volume.
		SoundManager.FadeLoop("gem1", 0.5f, 0.05f);
		// FadeLoop takes its first step at once, before any frame runs.
		Assert.Equal(0.45f, first.volume, 3);
		// A finished fade is removed from fadingSounds.
		Assert.True(Play.Until(() => !SoundManager.fadingSounds.ContainsKey("gem1"), 30));
		Assert.Equal(0.5f * SoundManager.masterVolume, first.volume, 3);

		// Played again while it fades out, the loop keeps playing after that fade would end.
		SoundManager.FadeLoop("gem1", 0, 0.05f);
		Play.Frames(1);
		SoundManager.PlayLoop("gem1");
		Play.Frames(20);
		Assert.True(SoundManager.playing.ContainsKey("gem1"));
		Assert.True(SoundManager.playing["gem1"].source.isPlaying);

		// With every loop channel taken, a fade-in is dropped.
		foreach (string name in SoundManager.clipLookup.Keys.Where(n => !SoundManager.playing.ContainsKey(n)).Take(SoundManager.freeChannels.Count).ToList()) {
			SoundManager.PlayLoop(name);
		}
		Assert.Empty(SoundManager.freeChannels);
		string left = SoundManager.clipLookup.Keys.First(n => !SoundManager.playing.ContainsKey(n));
		SoundManager.FadeLoop(left, 1);
		Assert.False(SoundManager.playing.ContainsKey(left));
	}
}
