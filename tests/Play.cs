/*
 * Starts the game for one test in a fresh temp folder, collects its output and deletes the folder
 * on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh game as the player starts it, with its own data folder, and what it shows to the person.
public class Play : IDisposable
{
	public readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public readonly List<string> shown = new List<string>();

	public Play(bool playTutorial = true, string location = null)
	{
		Start(location);
		if (playTutorial)
			FinishTutorial();
	}

	// The first-run tutorial, played as a person would.
	public void FinishTutorial()
	{
		// The cap of 200 swipes ends the loop even if the tutorial keeps waiting.
		for (int i = 0; i < 200 && (TutorialPlayer.instance.waitforbill || TutorialPlayer.instance.waitforcombo); i++)
			Do("swipe");
		Do("wait 1");
		foreach (var button in new[] { "caseButton", "pu_0", "closeButton" })
		{
			Assert.Null(Do("tap " + button));
			Do("wait 1");
		}
		Assert.False(TutorialPlayer.instance.playing);
	}

	public void Start(string location = null)
	{
		Host.Clear();
		// Statics outlive a Play, so the destroyed flag is reset by reflection and prices from an
		// earlier game are cleared.
		typeof(InputManager).GetField("destroyed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		LorsatoOpenIABManager.prices.Clear();
		Host.output = shown.Add;
		UnityEngine.Random.InitState(1);
		Game.Start(data, location);
		// One frame runs so the first Do sees a started scene.
		Host.Frame();
	}

	public GlobalStat stat { get { return GlobalStat.inst; } }
	public GameController game { get { return GameController.instance; } }
	public string Do(string command) { return Game.Execute(command); }

	public void Dispose()
	{
		Host.Clear();
		Directory.Delete(data, true);
	}
}
