/*
 * Drives the game without a screen from text commands. Boot resets the engine, reloads player
 * prefs, sets the frame length and lists the scenes to build, then starts the first one. Run
 * splits each command into words and turns it into stepped frames, presses and releases at screen
 * points, key presses, focus messages, a new frame rate, or a printout of the active scene. Taps
 * and swipes are aimed by projecting a world point through the main camera. Each input action is
 * followed by stepped frames so the game reacts to it. Show lists the panels that the scene
 * builders registered, and Shutdown saves the prefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// What Unity's player does for the game: the build list, the frames, the input and a view of the screen.
public static class Host
{
	public const int FramesPerSecond = 30;

	// Panels that the scene builders made, so that show can list the open ones.
	internal static readonly List<GameObject> panels = new List<GameObject>();

	public static bool Quit => Application.quitRequested;

	public static void Boot()
	{
		Engine.Reset();
		PlayerPrefs.Reload();
		Engine.frameTime = 1f / FramesPerSecond;
		SceneManager.AddToBuild("Intro", Scenes.Intro);
		SceneManager.AddToBuild("World", Scenes.World);
		SceneManager.AddToBuild("LevelSelect", Scenes.LevelSelect);
		// Level1 to Level7 all use the same Level builder. Build index 0 is Intro, which is
		// activated next.
		for (int i = 1; i <= 7; i++)
			SceneManager.AddToBuild("Level" + i, Scenes.Level);
		SceneManager.Activate(0);
	}

	public static void Shutdown()
	{
		PlayerPrefs.Save();
	}

	public static void Frames(int count)
	{
		// Stops early once a quit is requested, so a long wait after quitting steps no more
		// frames.
		for (int i = 0; i < count && !Quit; i++)
			Engine.Step();
	}

	public static void Run(string line)
	{
		// Runs of spaces collapse, and a blank line gives no words and is ignored.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		try
		{
			switch (words[0])
			{
				case "wait":
					// Seconds become frames. At the default 30 fps, "wait 0.5" rounds 0.5 / (1/30)
					// to 15 frames.
					Frames((int)Math.Round(Number(words[1]) / Engine.frameTime));
					break;
				case "click":
					Click(words[1]);
					break;
				// Two numbers after tap give an x, z world point at height 0. A single word is an
				// object name.
				case "tap" when words.Length == 3:
					Tap(new Vector3(Number(words[1]), 0, Number(words[2])), Vector3.zero);
					break;
				case "tap":
					// Only active, undestroyed objects that have a Collider match, so a UI object
					// of the same name is not tapped.
					GameObject target = Scene().FirstOrDefault(g => g.name == words[1] && g.GetComponent<Collider>() != null);
					if (target == null) Console.WriteLine("No " + words[1] + " to tap");
					else Tap(target.transform.position, Vector3.zero);
					break;
				case "swipe":
					// The drag is 60 pixels in the named screen direction, well past
					// TileMovement's 10-pixel tap limit, so it reads as a swipe. Any other word
					// throws FormatException, which the catch reports.
					Vector3 dir = words[3] == "Up" ? Vector3.up : words[3] == "Down" ? Vector3.down : words[3] == "Left" ? Vector3.left : words[3] == "Right" ? Vector3.right : throw new FormatException(words[3]);
					Tap(new Vector3(Number(words[1]), 0, Number(words[2])), dir * 60f);
					break;
				case "key":
					// Key names match without regard to case, and an unknown name throws
					// ArgumentException.
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					Frames(1);
					break;
				case "focus":
					Engine.SendToAll("OnApplicationFocus", words[1] == "on");
					Frames(1);
					break;
				case "fps":
					// Only the step length changes. A later wait counts its frames at the new
					// rate.
					Engine.frameTime = 1f / Number(words[1]);
					break;
				case "show":
					Show();
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Console.WriteLine("Unknown command " + words[0]);
					break;
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			// A missing word, a bad number, or an unknown key or direction all end here, and the
			// game keeps running.
			Console.WriteLine("Can't read '" + line.Trim() + "'");
		}
	}

	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	/// <summary>
	/// Materialised as a list, so the filter is not re-run while commands step frames and objects
	/// change.
	/// </summary>
	static IEnumerable<GameObject> Scene() => Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();

	static void Click(string name)
	{
		// A disabled button is reported instead of being invoked.
		Button button = Scene().Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && b.name == name);
		if (button == null)
			Console.WriteLine("No " + name + " to click");
		else if (!button.enabled)
			Console.WriteLine(name + " is off");
		else
			button.onClick.Invoke();
		// A frame is stepped even when nothing was clicked.
		Frames(1);
	}

	// A press over a world point, then the release after the drag.
	static void Tap(Vector3 world, Vector3 drag)
	{
		Camera cam = Camera.main;
		Vector3 screen = cam.WorldToScreenPoint(world);
		Input.Press(screen);
		// The press and the release each get their own frame, so the game sees them one after the
		// other.
		Frames(1);
		Input.Release(screen + drag);
		Frames(1);
	}

	static void Show()
	{
		Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
		// Null entries are dropped before the list is printed.
		panels.RemoveAll(p => p == null);
		foreach (GameObject panel in panels.Where(p => p.activeInHierarchy))
			Console.WriteLine("panel " + panel.name + (panel.GetComponent<GAui>() == null ? "" : panel.GetComponent<GAui>().isIn ? " in" : " out"));
		foreach (GameObject go in Scene())
		{
			Text text = go.GetComponent<Text>();
			if (text != null && text.text != "") Console.WriteLine("text " + go.name + ": " + text.text.Replace("\n", " / "));
			Button button = go.GetComponent<Button>();
			if (button != null) Console.WriteLine("button " + go.name + " " + go.GetComponent<Image>()?.sprite?.name + (button.enabled ? "" : " off"));
			// Stage boxes from the World builder print with their tint.
			if (go.layer == Scenes.StageLayer) Console.WriteLine("stage " + go.name + " " + Tint(go));
			// Objects drawn with the transparent shader print as ghosts under their root's name.
			if (go.GetComponent<Renderer>()?.sharedMaterial?.shader?.name == "Transparent/Diffuse")
				Console.WriteLine("ghost " + go.transform.root.name + " " + Position(go.transform.position));
			if (go.GetComponent<NextTileManager>() != null || go.GetComponent<PlayerController>() != null || go.GetComponent<Pickup>() != null)
				Console.WriteLine("piece " + go.name + " " + Position(go.transform.position) + State(go));
		}
	}

	/// <summary>
	/// Only x and z are printed, with up to two decimals in the invariant culture: 2.456 prints as
	/// 2.46 and 3 prints as 3.
	/// </summary>
	static string Position(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "{0:0.##} {1:0.##}", p.x, p.z);

	static string State(GameObject go)
	{
		PlayerController player = go.GetComponent<PlayerController>();
		Animator animator = go.GetComponent<Animator>();
		// A player prints its animation state. Any other piece prints its Animator state, or
		// nothing if it has no Animator.
		return player != null ? " " + player.PlayerStateToAnimation : animator == null ? "" : " " + animator.state;
	}

	static string Tint(GameObject stage)
	{
		Renderer r = stage.GetComponentsInChildren<Renderer>().FirstOrDefault(x => x.name == "Button");
		Color c = r == null || r.sharedMaterial == null ? Color.white : r.sharedMaterial.color;
		// Full green with no red counts as green, and full blue with red under 0.5 counts as blue.
		// Anything else is grey, including a missing renderer or material, which is read as white.
		return c.g == 1f && c.r == 0f ? "green" : c.b == 1f && c.r < 0.5f ? "blue" : "grey";
	}
}
