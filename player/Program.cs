/*
 * Reads the arguments, then either bakes static data or starts the game and feeds it standard
 * input line by line. Each line's output is printed, and the loop stops at `quit` or at end of
 * input.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

// Starts the game: `dotnet run --project player [-- --data DIR] [--location LAT,LON]`, then typed
// commands. `bake` writes src/Resources/StaticData.bytes, the editor's part.
public static class Program
{
	public static int Main(string[] args)
	{
		// Defaults to a .money-swipe folder in the user's home; --data replaces it.
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".money-swipe");
		string location = null;
		for (int i = 0; i < args.Length; i++)
		{
			// `bake` anywhere returns at once and ignores any options before it.
			if (args[i] == "bake")
				return Bake();
			if (args[i] == "--data" && i + 1 < args.Length)
				data = args[++i];
			else if (args[i] == "--location" && i + 1 < args.Length && IsLocation(args[i + 1]))
				location = args[++i];
			else
			{
				// An unknown argument, an option missing its value, or a --location that is not
				// two numbers ends here with exit code 2.
				Console.Error.WriteLine("usage: dotnet run --project player [-- [--data DIR] [--location LAT,LON] | bake]");
				return 2;
			}
		}
		Game.Start(data, location);
		Console.WriteLine("Game started. Commands: swipe [N], tap NAME [K], scroll ROWS, wait SECONDS, show, pause, resume, quit");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Game.Execute(line);
			if (output != null)
				Console.WriteLine(output);
			if (line.Trim() == "quit")
				return 0;
		}
		// End of input still sends quit, so the game shuts down as it would for a typed quit.
		Game.Execute("quit");
		return 0;
	}

	// LAT,LON: two numbers.
	static bool IsLocation(string value)
	{
		var parts = value.Split(',');
		float number;
		return parts.Length == 2 && parts.All(p => float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out number));
	}

	static int Bake()
	{
		// Walks up from the build folder to the first folder holding Assembly-CSharp.csproj.
		// Outside any such folder dir becomes null.
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj")))
			dir = dir.Parent;
		if (dir == null)
		{
			Console.Error.WriteLine("bake: run it inside the project");
			return 1;
		}
		var gameData = new GameData();
		// Init fills the data, which BinaryFormatter then writes over any existing
		// StaticData.bytes.
		gameData.Init();
		var path = Path.Combine(dir.FullName, "src", "Resources", "StaticData.bytes");
		using (var file = File.Create(path))
			new BinaryFormatter().Serialize(file, gameData);
		Console.WriteLine("Wrote " + path);
		return 0;
	}
}
