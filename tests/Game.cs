using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's game on a fresh save folder (or a kept one) and plays typed commands, collecting what it prints.
public sealed class Game : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();
	public readonly string Folder;

	public Game(string folder = null)
	{
		Folder = folder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Folder);
		GameManager.Data = new GameData();
		TileManager.path = new List<Vector3>();
		GoogleIAB.testPays = false;
		GoogleIAB.catalogue.Clear();
		FacebookAndroid.testPostId = null;
		AdsManager.isAdAvailable = false;
		I2.Loc.LocalizationManager.CurrentLanguage = "English";
		Console.SetOut(output);
		Host.Boot();
	}

	// Plays the commands and gives back what was printed meanwhile.
	public string Run(params string[] commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands)
			Host.Run(command);
		return output.ToString().Substring(start);
	}

	// From the first start through the map and level select (or the stage's preview) into a level, with any help panel closed; setup runs on the map.
	public string Play(string level, Action setup = null)
	{
		string[] parts = level.Split('-');
		int stage = int.Parse(parts[1]);
		string printed = Run("wait 6");
		setup?.Invoke();
		printed += Run("tap World" + (stage / 4 + 1), "wait 1", "tap Stage-" + GameManager.Data.Stages[stage].Name, "wait 1");
		if (!GameManager.Data.Stages[stage].Unlock)
			printed += Run("click preview");
		printed += Run("wait 3", "click Level" + parts[2], "wait 4");
		return printed + (GameManager.Data.IsPaused ? Run("click helpClose", "wait 1") : "");
	}

	// Plays a first start, then starts the program again over the same save folder.
	public static Game Restarted(Action<Game> first)
	{
		string folder;
		using (Game game = new Game())
		{
			folder = game.Folder;
			first(game);
		}
		return new Game(folder);
	}

	public static void Unlock(string level)
	{
		GameManager.Data.LevelProps.Add(new LevelProps { Name = level, LevelUnlock = true });
	}

	// Slides the level's hinted tiles one by one, as a player who knows the answer would; count stops early.
	public string Solve(string level, int count = int.MaxValue)
	{
		Level data = GameManager.Data.Levels.Find(l => l.Name == level);
		Dictionary<int, Vector3> moved = new Dictionary<int, Vector3>();
		string printed = "";
		foreach (TileHint hint in data.Hints.Take(count))
		{
			Vector3 at = moved.TryGetValue(hint.tileID, out Vector3 p) ? p : data.Tiles[hint.tileID].pos;
			printed += Run("swipe " + at.x + " " + at.z + " " + hint.dir, "wait 0.7");
			moved[hint.tileID] = at + (hint.dir == MoveDir.Up ? Vector3.forward : hint.dir == MoveDir.Down ? Vector3.back : hint.dir == MoveDir.Left ? Vector3.left : Vector3.right);
		}
		return printed;
	}

	public void Dispose()
	{
		Host.Shutdown();
		Console.SetOut(console);
	}
}
