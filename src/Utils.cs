/*
 * Stateless helpers: a wall clock that moves with Unity's real time since startup, compact number
 * text, word wrapping, hex colour parsing and list joining.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public static class Utils
{
	// Unix time of the moment the simulated clock started; the game's time follows that clock.
	static readonly double start = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - (double)Time.realtimeSinceStartup;

	/// <summary>
	/// Whole Unix seconds: the device clock is read once, when the class is first used, and then
	/// advanced by realtimeSinceStartup, so later changes to the device clock don't move it.
	/// </summary>
	public static long GetCurrentTime() {
		return (long)(start + Time.realtimeSinceStartup);
	}

	/// <summary>
	/// 123, 12.3K, 1.5M, 3.55B, 1KB (1e12), 1MB, 1BB (1e18), 1KBB... Rounded to three
	/// significant figures before the suffix is chosen, so 999999 gives 1M.
	/// </summary>
	public static string GetNumberRepresentation(double number) {
		double rounded = Math.Round(number, MidpointRounding.AwayFromZero);
		// The rounded value decides this, so 999.5 goes on to the suffix path: exponent 2, digits
		// round(999.5) = 1000, which becomes 100 with exponent 3, giving "1K".
		if (Math.Abs(rounded) < 1000)
			return ((long)rounded).ToString(CultureInfo.InvariantCulture);

		string sign = number < 0 ? "-" : string.Empty;
		double value = Math.Abs(number);

		// Log10 can land one off near exact powers of ten, so the exponent is checked against
		// 10^exponent and corrected.
		int exponent = (int)Math.Floor(Math.Log10(value));
		if (value >= Math.Pow(10, exponent + 1))
			exponent++;
		else if (value < Math.Pow(10, exponent))
			exponent--;
		// Keeps three significant digits. For 12345: exponent 4, digits = round(123.45) = 123,
		// group 1 gives K, and shown = 123 / 10 gives "12.3K".
		double digits = Math.Round(value / Math.Pow(10, exponent - 2), MidpointRounding.AwayFromZero);
		if (digits >= 1000) {
			digits /= 10;
			exponent++;
		}

		int group = exponent / 3;
		string suffix = "KMB"[(group - 1) % 3] + new string('B', (group - 1) / 3);
		double shown = digits / Math.Pow(10, 2 - exponent % 3);
		return sign + shown.ToString("0.##", CultureInfo.InvariantCulture) + suffix;
	}

	/// <summary>
	/// Greedy wrap: each '\n' starts a paragraph and runs of spaces collapse to one. A word longer
	/// than width gets a line of its own and is not split. An empty paragraph gives an empty line.
	/// Example: "a bb ccc" at width 4 gives "a bb" and "ccc".
	/// </summary>
	public static string FormatString(string text, int width) {
		var lines = new List<string>();
		foreach (var paragraph in text.Split('\n')) {
			string line = string.Empty;
			foreach (var word in paragraph.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries)) {
				if (line.Length > 0 && line.Length + 1 + word.Length > width) {
					lines.Add(line);
					line = word;
				} else {
					line = line.Length > 0 ? line + " " + word : word;
				}
			}
			lines.Add(line);
		}
		return string.Join("\n", lines);
	}

	/// <summary>
	/// Reads RRGGBB from the first six characters, ignores anything after them and always sets
	/// alpha to 1. Fewer than six characters throws.
	/// </summary>
	public static Color HexToColor(string hex) {
		int r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		int g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		int b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		return new Color(r / 255f, g / 255f, b / 255f, 1);
	}

	public static string ListToString<T>(List<T> list) {
		return string.Join(", ", list);
	}
}
