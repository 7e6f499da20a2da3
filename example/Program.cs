/*
 * Reads the options, builds the game scene and then drives it from standard input, one command per
 * line, until "quit" or the end of input. Each command steps the engine by setting keys, mouse or
 * button clicks and running frames, then prints one status line read from the GameController, the
 * player and the open pop-up. A command that fails with a format, argument or index error prints
 * that error with the help text and the loop goes on; other exceptions are not caught here.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the game scene, then runs frames from typed commands, one status line after
/// each. Options: --levels release|folder|test, --platform desktop|android|iphone, --prefs FILE,
/// --log (print the game's log).
/// </summary>
public static class Program {

	const string HELP = "commands: hold KEY[,KEY] N | press KEY | run N | swipe up|down|left|right | click BUTTON | status | quit";

	public static int Main(string[] args) {
		GameScene.Levels levels = GameScene.Levels.Release;
		RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		string prefs = Path.Combine(Path.GetTempPath(), "game-prefs.txt");
		bool log = false;
		for (int i = 0; i < args.Length; i++) {
			// An option at the end of the arguments gets an empty value; options that take a value
			// skip it with i++.
			string value = i + 1 < args.Length ? args[i + 1] : "";
			switch (args[i]) {
				case "--levels": levels = (GameScene.Levels)Enum.Parse(typeof(GameScene.Levels), value, true); i++; break;
				case "--platform": platform = Platform(value); i++; break;
				case "--prefs": prefs = value; i++; break;
				case "--log": log = true; break;
				// Exit code 2 marks a bad option; a normal run returns 0.
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}

		GameController gc = GameScene.Build(levels, platform, prefs);
		Engine.PrintLog = log;
		// One frame runs before the first status, so the game has started when the opening line is
		// printed.
		Engine.Frame();
		Console.WriteLine(HELP);
		Console.WriteLine(Status(gc));
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			if (words[0] == "quit") {
				break;
			}
			try {
				Run(words);
				Console.WriteLine(Status(gc));
			} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
				Console.WriteLine("error: " + e.Message + " (" + HELP + ")");
			}
		}
		return 0;
	}

	static RuntimePlatform Platform(string name) {
		switch (name) {
			case "android": return RuntimePlatform.Android;
			case "iphone": return RuntimePlatform.IPhonePlayer;
			case "desktop": return RuntimePlatform.LinuxPlayer;
			default: throw new ArgumentException("unknown platform " + name);
		}
	}

	static void Run(string[] words) {
		switch (words[0]) {
			case "hold":
				// "hold left,up 10" holds both arrows for ten frames and then releases them; no
				// frame runs after the release, so the next command's first frame is the first to
				// see them up.
				KeyCode[] keys = Array.ConvertAll(words[1].Split(','), Key);
				int frames = int.Parse(words[2]);
				foreach (KeyCode k in keys) Engine.SetKey(k, true);
				Engine.Frames(frames);
				foreach (KeyCode k in keys) Engine.SetKey(k, false);
				break;
			case "press":
				Engine.PressKey(Key(words[1]));
				Engine.Frame();
				break;
			case "run":
				Engine.Frames(int.Parse(words[1]));
				break;
			case "swipe":
				Swipe(words[1]);
				break;
			case "click":
				Click(words[1]);
				break;
			// Runs no frames; Main prints the status after every command.
			case "status":
				break;
			default:
				throw new ArgumentException("unknown command " + words[0]);
		}
	}

	// Arrow names, digits and the engine's key names.
	static KeyCode Key(string name) {
		switch (name) {
			case "up": return KeyCode.UpArrow;
			case "down": return KeyCode.DownArrow;
			case "left": return KeyCode.LeftArrow;
			case "right": return KeyCode.RightArrow;
			case "esc": return KeyCode.Escape;
		}
		// A single digit such as "3" maps to KeyCode.Alpha3; any other name is matched to KeyCode
		// ignoring case, e.g. "space".
		if (name.Length == 1 && char.IsDigit(name[0])) {
			return (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + name);
		}
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	// A mouse drag of 40 pixels over three frames.
	public static void Swipe(string dir) {
		Vector3 d;
		switch (dir) {
			case "up": d = new Vector3(0, 40); break;
			case "down": d = new Vector3(0, -40); break;
			case "left": d = new Vector3(-40, 0); break;
			case "right": d = new Vector3(40, 0); break;
			default: throw new ArgumentException("unknown direction " + dir);
		}
		// The drag starts at the screen centre: press there, move by d on the next frame, release
		// on the third.
		Vector3 start = new Vector3(Screen.width / 2, Screen.height / 2);
		Engine.SetMousePosition(start);
		Engine.SetMouseButton(0, true);
		Engine.Frame();
		Engine.SetMousePosition(start + d);
		Engine.Frame();
		Engine.SetMouseButton(0, false);
		Engine.Frame();
	}

	// A button of the open pop-up, by its field name without "Button" or by its object's name.
	static void Click(string name) {
		PopUp p = PopUp.activePopUp;
		if (p == null) {
			throw new ArgumentException("no pop-up is open");
		}
		Button button = null;
		// The field lookup wins; the loop below only fills in a button when no field matched, e.g.
		// "close" finds closeButton.
		System.Reflection.FieldInfo f = typeof(PopUp).GetField(name + "Button");
		if (f != null) {
			button = (Button)f.GetValue(p);
		}
		foreach (Button b in p.GetComponentsInChildren<Button>()) {
			if (button == null && b.gameObject.name == name) {
				button = b;
			}
		}
		// A button that Engine.Click refuses counts as missing too.
		if (button == null || !Engine.Click(button)) {
			throw new ArgumentException("no button " + name + " to click");
		}
		Engine.Frame();
	}

	public static string Status(GameController gc) {
		Player p = gc.player;
		string where = "none";
		string world = "-";
		string state = "none";
		if (p != null) {
			// The tile the runner's body is in, one half tile from its feet.
			where = Tile.PosVec(p.transform.localPosition + new Vector3(0, 8f * Tile.WORLD_SCALE[p.world])).ToString();
			world = p.world.ToString();
			// A player that is no longer active shows as DEAD, whatever its state.
			state = p.active ? p.state.ToString() : "DEAD";
		}
		string popUp = PopUp.activePopUp == null ? "none" : PopUp.activePopUp.id.ToString();
		return "frame " + gc.frameCount + " | tile " + where + " | world " + world + " | player " + state
			+ " | gems " + GameController.gems + " | game " + gc.state + (gc.paused ? " paused" : "")
			+ " | pop-up " + popUp + (SoundManager.muteSfx ? " | muted" : "");
	}
}
