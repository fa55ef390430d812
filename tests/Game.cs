using System;
using System.Collections.Generic;
using System.IO;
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
		PlayerPrefs.Reload();
		GameManager.Data = new GameAA();
		TileManager.path = new List<Vector3>();
		GoogleIAB.testPays = false;
		GoogleIAB.catalogue.Clear();
		FacebookAndroid.testPostId = null;
		AdsManager.isAdAvailable = false;
		I2.Loc.LocalizationManager.CurrentLanguage = "English";
		UnityEngine.Random.InitState(7);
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

	// From the first start through World and level select into the named level of stage A, with the help panel closed.
	public string Play(string level)
	{
		string printed = Run("wait 6", "tap World1", "wait 1", "tap Stage-A", "wait 3", "click Level" + level.Split('-')[2], "wait 4");
		return printed + Run("click helpClose", "wait 1");
	}

	public void Dispose()
	{
		Host.Shutdown();
		Console.SetOut(console);
	}
}
