/*
 * Exercises the game's UI components on a started game: the gem HUD, SpriteText layout,
 * TransitionCanvas, Carousel, SpriteMovie and GAFHandler. Most tests build a component on a new
 * GameObject, often kept inactive until its fields are set so its startup sees them. They then
 * step frames with Engine.Frame and check positions, counts or states. Sounds are checked through
 * Engine.SoundLog, counted from the log length taken before the action, so sounds from the game's
 * own start do not count.
 */
using System.Collections.Generic;
using System.Linq;
using GAF.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The HUD digits, SpriteText, transitions, Carousel, SpriteMovie and GAFHandler.
/// </summary>
public class UiTests {

	static int Plays(int from, string clip) {
		// Counts the plays of a clip logged at or after index from.
		return Engine.SoundLog.Skip(from).Count(p => p.clip == clip);
	}

	[Fact]
	public void HudShowsTheGemCountAsCentredDigits() {
		Play.Start();
		ScoreUI hud = Play.gc.gameUI.gemScoreUI;
		Sprite[] font = new Sprite[10];
		for (int d = 0; d < 10; d++) {
			// Ten digit sprites, 8 by 8 pixels except the 1, which is 4 wide, named d0 to d9 so
			// the test can read which digit each image shows.
			int w = d == 1 ? 4 : 8;
			font[d] = Sprite.Create(new Texture2D(w, 8), new Rect(0, 0, w, 8), new Vector2(0.5f, 0.5f), 1);
			font[d].name = "d" + d;
		}
		hud.spriteLists = new SpriteList[] { new SpriteList() { list = font } };

		// Setting the static gem count updates the HUD at once, with no frame in between.
		GameController.gems = 310;
		List<Image> shown = hud.GetComponentsInChildren<Image>().Where(i => i.enabled).ToList();
		Assert.Equal(new[] { "d3", "d1", "d0" }, shown.Select(i => i.sprite.name));
		// 8 + 4 + 8 wide with a pixel between, centred: -11 to 11.
		Assert.Equal(new[] { -7f, 0f, 7f }, shown.Select(i => i.transform.localPosition.x));

		// A shorter number disables the images it does not need, and a lone digit centres at 0.
		GameController.gems = 5;
		shown = hud.GetComponentsInChildren<Image>().Where(i => i.enabled).ToList();
		Assert.Equal(new[] { "d5" }, shown.Select(i => i.sprite.name));
		Assert.Equal(0f, shown[0].transform.localPosition.x);
	}

	static SpriteText Text(float width, bool wrap) {
		SpriteText t = new GameObject("text").AddComponent<SpriteText>();
		// A width of 48 fits six 8-wide glyphs on a line.
		t.rect = new Rect(0, 0, width, 16);
		t.wordWrap = wrap;
		return t;
	}

	static Vector3 At(SpriteText t, int line, int slot) {
		// Local position of the glyph in the given slot of the given line.
		return t.lines[line][slot].transform.localPosition;
	}

	[Fact]
	public void SpriteTextWrapsAtSpacesAndAlignsLeftFromTheTop() {
		Play.Start();
		SpriteText t = Text(48, true);
		t.SetText("Abc defg hi");
		// Each line ends with the space its word wrapped at.
		Assert.Equal(new[] { 4, 5, 2 }, t.lines.Select(l => l.Count));
		// Widths leave out the trailing space: 3, 4 and 2 glyphs at 8 each give 24, 32 and 16, and
		// three lines of 8 give a total height of 24.
		Assert.Equal(new[] { 24f, 32f, 16f }, t.lineWidths);
		Assert.Equal(24f, t.lineHeightsTotal);
		// 8 by 8 glyphs from the left edge (-24) down from the top edge (8).
		Assert.Equal(new Vector3(-20, 4, -0.01f), At(t, 0, 0));
		Assert.Equal(new Vector3(-4, 4, -0.01f), At(t, 0, 2));
		Assert.Equal(new Vector3(4, -4, -0.01f), At(t, 1, 3));
		Assert.Equal(new Vector3(-12, -12, -0.01f), At(t, 2, 1));
		// Nine letters are drawn; the spaces take slots but show nothing.
		Assert.Equal(9, t.GetComponentsInChildren<SpriteRenderer>().Count(r => r.enabled));
		// The text lines come back lowercased, so "Abc" reads "abc".
		Assert.Equal(new[] { "abc ", "defg ", "hi" }, t.textLines);

		// Hidden text stays hidden when it grows past the glyphs made so far.
		t.SetVisible(false);
		t.SetText("Abc defg hijk");
		Assert.Equal(0, t.GetComponentsInChildren<SpriteRenderer>().Count(r => r.enabled));
	}

	[Fact]
	public void SpriteTextSplitsLongWordsBreaksAtBarsAndAlignsCentreRightAndBottom() {
		Play.Start();
		SpriteText t = Text(48, true);
		t.SetText("abcdefgh");
		// A word wider than the box is cut after six glyphs, the most that fit in 48.
		Assert.Equal(new[] { "abcdef", "gh" }, t.textLines);
		Assert.Equal(new[] { 48f, 16f }, t.lineWidths);

		t.wordWrap = false;
		t.alignHoriz = SpriteText.AlignHoriz.CENTER;
		// With wrapping off, | breaks the line and # lays out as a 4-wide space: 8 + 4 + 8 = 20.
		t.SetText("ab|c#d");
		Assert.Equal(new[] { "ab", "c d" }, t.textLines);
		Assert.Equal(new[] { 16f, 20f }, t.lineWidths);
		// Centred lines start at minus half their width: 16 wide starts at -8, so the first centre
		// is -4; 20 wide starts at -10, giving -6 and 6.
		Assert.Equal(-4f, At(t, 0, 0).x);
		Assert.Equal(-6f, At(t, 1, 0).x);
		Assert.Equal(6f, At(t, 1, 2).x);
		// Reused glyphs: only the four shown are on.
		Assert.Equal(4, t.GetComponentsInChildren<SpriteRenderer>().Count(r => r.enabled));

		t.alignHoriz = SpriteText.AlignHoriz.RIGHT;
		t.alignVert = SpriteText.AlignVert.BOTTOM;
		t.tracking = 2;
		t.SetText("ab");
		// Tracking adds 2 between glyphs: 8 + 2 + 8 = 18.
		Assert.Equal(new[] { 18f }, t.lineWidths);
		// Right-aligned, the line starts at 24 - 18 = 6, so the centres are 10 and 20;
		// bottom-aligned, the centre is 4 above the bottom edge at -8.
		Assert.Equal(new Vector3(10, -4, -0.01f), At(t, 0, 0));
		Assert.Equal(new Vector3(20, -4, -0.01f), At(t, 0, 1));

		t.alignVert = SpriteText.AlignVert.CENTER;
		t.SetText("a");
		// A single line centred vertically puts the glyph's centre at 0.
		Assert.Equal(0f, At(t, 0, 0).y);
	}

	[Fact]
	public void TransitionToAMethodRunsItOnceAfterItsFramesAndGoes() {
		Play.Start();
		int log = Engine.SoundLog.Count;
		int calls = 0;
		// ToMethod makes the transition current at once. The callback runs on the frame after the
		// slide's in-delay, and then the canvas closes and destroys itself.
		TransitionCanvas.ToMethod(() => calls++);
		TransitionCanvas t = TransitionCanvas.current;
		Assert.NotNull(t);
		int frames = 0;
		while (calls == 0 && frames < 100) {
			Engine.Frame();
			frames++;
		}
		Assert.Equal(TransitionCanvas.IN_DELAY[TransitionCanvas.Mode.SLIDE] + 1, frames);
		Assert.Equal(TransitionCanvas.State.CLOSING, t.state);
		// The null check relies on Unity's equality for destroyed objects.
		Assert.True(Play.Until(() => t == null, 40));
		Assert.Null(TransitionCanvas.current);
		Assert.Equal(1, calls);
		// The transition sound plays once for the whole transition.
		Assert.Equal(1, Plays(log, "transition"));
	}

	[Fact]
	public void TransitionToAMissingSceneRunsTheFallbackAndStays() {
		Play.Start();
		int fallback = 0;
		// No Title scene is registered, so the load fails. The fallback runs where a method would,
		// one frame after the in-delay, and the Game scene stays loaded.
		TransitionCanvas.ToScene("Title", () => fallback++);
		TransitionCanvas t = TransitionCanvas.current;
		Play.Frames(TransitionCanvas.IN_DELAY[TransitionCanvas.Mode.SLIDE]);
		Assert.Equal(0, fallback);
		Engine.Frame();
		Assert.Equal(1, fallback);
		Assert.True(Play.Until(() => t == null, 40));
		Assert.Equal(1, fallback);
		Assert.Equal("Game", Engine.SceneName);
		Assert.True(Play.gc != null);
	}

	[Fact]
	public void TransitionsQueueAndARegisteredSceneLoadsWithoutTheFallback() {
		Play.Start();
		// A scene has its own main camera.
		Engine.RegisterScene("Stage", () => {
			GameObject cam = new GameObject("cam");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
		});
		int calls = 0, fallback = 0;
		TransitionCanvas.ToMethod(() => calls++);
		TransitionCanvas first = TransitionCanvas.current;
		// A transition asked for while one runs is queued in next and does not replace current.
		TransitionCanvas.ToScene("Stage", () => fallback++, TransitionCanvas.Mode.FLASH);
		TransitionCanvas second = TransitionCanvas.next;
		Assert.NotSame(first, second);

		Assert.True(Play.Until(() => first == null, 60));
		Assert.Equal(1, calls);
		Assert.Same(second, TransitionCanvas.current);
		Assert.Null(TransitionCanvas.next);
		// Once the first closes, the queued one becomes current and starts opening.
		Assert.Equal(TransitionCanvas.State.OPENING, second.state);

		Assert.True(Play.Until(() => second == null, 60));
		Assert.Equal("Stage", Engine.SceneName);
		Assert.Equal(0, fallback);
		// Loading Stage replaces the game scene, which destroys its GameController.
		Assert.True(Play.gc == null);
	}

	static Carousel NewCarousel() {
		GameObject go = new GameObject("carousel");
		go.transform.localPosition = new Vector3(10, 0);
		Carousel c = go.AddComponent<Carousel>();
		// Pages run 0 to 2, and page n sits n screen widths left of the start at x 10.
		c.maxPage = 2;
		return c;
	}

	[Fact]
	public void CarouselNextSlidesOneScreenOverItsDelay() {
		Play.Start();
		Carousel c = NewCarousel();
		float page1 = 10 - CameraControl.WIDTH;
		c.Next();
		Assert.Equal(1, c.page);
		Engine.Frame();
		float x = c.transform.localPosition.x;
		// After one frame the slide is only part way there.
		Assert.True(x < 10 && x > page1);
		Play.Frames(c.delay - 1);
		// The slide lands exactly after delay frames, but it stays TRAVELLING until one more
		// frame.
		Assert.Equal(new Vector3(page1, 0), c.transform.localPosition);
		Assert.Equal(Carousel.State.TRAVELLING, c.state);
		Engine.Frame();
		Assert.Equal(Carousel.State.IDLE, c.state);
	}

	[Fact]
	public void CarouselStaysInsideItsPagesAndNextWaitsForTheSlide() {
		Play.Start();
		Carousel c = NewCarousel();
		float w = CameraControl.WIDTH;
		c.Prev();
		c.GotoPage(3);
		// Prev on page 0 and a page past maxPage are both ignored, leaving the carousel idle at
		// page 0.
		Assert.Equal(0, c.page);
		Assert.Equal(Carousel.State.IDLE, c.state);

		// Passing false jumps without sliding, and page 2 lies two widths left of the start.
		c.GotoPage(2, false);
		Assert.Equal(new Vector3(10 - 2 * w, 0), c.transform.localPosition);
		// Next on the last page does nothing.
		c.Next();
		Assert.Equal(2, c.page);

		c.Prev();
		Engine.Frame();
		// A second Prev during the slide is ignored, so the page stays 1.
		c.Prev();
		Assert.Equal(1, c.page);
		// GotoPage does not wait.
		c.GotoPage(0);
		Assert.Equal(0, c.page);
		Play.Frames(c.delay + 1);
		Assert.Equal(new Vector3(10, 0), c.transform.localPosition);
		Assert.Equal(Carousel.State.IDLE, c.state);
	}

	static SpriteMovie NewMovie(int lastFrame, int frame, string sound) {
		GameObject go = new GameObject("movie");
		// Kept inactive so the folder, last frame and the single sound cue are set before the
		// movie starts.
		go.SetActive(false);
		SpriteMovie m = go.AddComponent<SpriteMovie>();
		m.img = go.AddComponent<Image>();
		// Frame 8 of this folder is the font sheet; the others are missing.
		m.framesFolder = "Textures/font-small-chunk-8x";
		// With no leading zeros, frame 8 is looked up by the bare number.
		m.leadingZeros = 0;
		m.lastFrame = lastFrame;
		m.soundFrames = new List<int>() { frame };
		m.soundNames = new List<string>() { sound };
		go.SetActive(true);
		return m;
	}

	[Fact]
	public void SpriteMovieShowsAFrameEachUpdateAndPlaysItsSoundOnItsFrame() {
		Play.Start();
		int log = Engine.SoundLog.Count;
		SpriteMovie m = NewMovie(9, 2, "revive");
		for (int f = 0; f <= 9; f++) {
			Engine.Frame();
			Assert.Equal(f, m.count);
			// count goes up by one each frame from 0, and the sound plays once, on frame 2; only
			// frame 8 finds a sprite, so every other frame leaves img.sprite null.
			Assert.Equal(f == 2 ? 1 : f < 2 ? 0 : 1, Plays(log, "revive"));
			if (f == 8) {
				Assert.Equal("font-small-chunk-8x8", m.img.sprite.name);
			} else {
				Assert.Null(m.img.sprite);
			}
		}
		Play.Frames(5);
		// Past lastFrame the movie holds at 9, without looping or replaying the sound.
		Assert.Equal(9, m.count);
		Assert.False(m.hasLooped);
		Assert.Equal(1, Plays(log, "revive"));
	}

	[Fact]
	public void SpriteMovieWaitsItsStartDelayHoldsItsEndDelayLoopsAndPauses() {
		Play.Start();
		int log = Engine.SoundLog.Count;
		SpriteMovie m = NewMovie(5, 4, "revive");
		m.startDelay = 2;
		m.endDelay = 2;
		m.loopFrame = 3;
		Play.Frames(2);
		// During the two start-delay frames, count stays at -1.
		Assert.Equal(-1, m.count);
		Play.Frames(6);
		// The next six frames play frames 0 to 5.
		Assert.Equal(5, m.count);
		Play.Frames(2);
		Assert.Equal(5, m.count);
		Assert.False(m.hasLooped);
		Engine.Frame();
		// After the two end-delay frames the movie loops to loopFrame 3, and reaching frame 4
		// again plays its sound a second time.
		Assert.True(m.hasLooped);
		Engine.Frame();
		Assert.Equal(3, m.count);
		Engine.Frame();
		Assert.Equal(2, Plays(log, "revive"));
		m.paused = true;
		Play.Frames(3);
		// While paused, count stays at 4.
		Assert.Equal(4, m.count);
	}

	static GameObject NewClip(System.Action<GameObject> clip, List<int> frames, List<string> names, System.Action end) {
		GameObject go = new GameObject("gaf");
		// Kept inactive while the caller adds the clip and the handler gets its sound cues and end
		// listener.
		go.SetActive(false);
		clip(go);
		GAFHandler h = go.AddComponent<GAFHandler>();
		h.soundFrames = frames;
		h.soundNames = names;
		h.endOfMovieAction = new UnityEvent();
		h.endOfMovieAction.AddListener(() => end());
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void GafHandlerEndsOnceWhenTheClipEndsWithEachSoundOnce() {
		Play.Start();
		int log = Engine.SoundLog.Count;
		int ends = 0;
		GAFMovieClip clip = null;
		NewClip(go => { clip = go.AddComponent<GAFMovieClip>(); clip.frameCount = 10; },
			new List<int>() { 3 }, new List<string>() { "revive" }, () => ends++);
		int frames = 0;
		while (ends == 0 && frames < 30) {
			Engine.Frame();
			frames++;
		}
		// A 10-frame clip ends on its last frame, 9, reached after nine frames, and the end action
		// does not fire again afterwards.
		Assert.Equal(9, clip.currentFrame);
		Assert.Equal(9, frames);
		Play.Frames(10);
		Assert.Equal(1, ends);
		Assert.Equal(1, Plays(log, "revive"));
	}

	[Fact]
	public void GafHandlerWaitsForPlayCatchesSkippedFramesAndEndsWhenTheClipStops() {
		Play.Start();
		int log = Engine.SoundLog.Count;
		int ends = 0;
		GAFBakedMovieClip clip = null;
		NewClip(go => { clip = go.AddComponent<GAFBakedMovieClip>(); clip.frameCount = 20; clip.playing = false; },
			new List<int>() { 4, 4 }, new List<string>() { "revive", "door" }, () => ends++);
		// While the clip is not playing, the handler waits and does not end.
		Play.Frames(5);
		Assert.Equal(0, ends);

		clip.playing = true;
		Engine.Frame();
		// The jump to 7 skips frame 4, and the handler still plays the skipped cue; of the two
		// cues on frame 4, only door plays.
		clip.currentFrame = 7;
		Engine.Frame();
		Assert.Equal(1, Plays(log, "door"));
		clip.playing = false;
		Engine.Frame();
		// Stopping the clip ends the movie once.
		Assert.Equal(1, ends);
		Play.Frames(3);
		Assert.Equal(1, ends);
		Assert.Equal(1, Plays(log, "door"));
		Assert.Equal(0, Plays(log, "revive"));
	}
}
