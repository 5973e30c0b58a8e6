using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the example does, with its prefs in a fresh temporary file.
public abstract class Play {
	/// <summary>
	/// One path per test process; it is deleted before each test, so no test sees another's saves.
	/// </summary>
	static readonly string Prefs = Path.Combine(Path.GetTempPath(), "chained-tests-" + Environment.ProcessId, "prefs");

	protected Play() {
		// Set before Start so that the game reads this path.
		Environment.SetEnvironmentVariable("CHAINED_PREFS", Prefs);
		if (File.Exists(Prefs)) File.Delete(Prefs);
		Game.Start();
	}

	protected static GridManagement Grid { get { return GridManagement.MyInstance; } }

	protected static string Do(params string[] commands) { return string.Concat(commands.Select(Game.Do)); }

	// From the start: the menu, Begin, and the grid settled in place.
	protected static void Round() { Do("wait 1.3", "send GridManagement Begin", "wait 3"); }

	protected static string Tap(Block block, string command = "tap", string tail = "") {
		Vector3 p = Camera.main.WorldToScreenPoint(block.transform.position);
		// The rounded doubles are whole, so they print with no decimal separator in any culture
		// and parse under the invariant culture.
		return Do(command + " " + Math.Round(p.x) + " " + Math.Round(p.y) + tail);
	}

	// Runs a step with the thread's culture set, as on a device in that language.
	protected static void InCulture(string name, Action step) {
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo(name);
		try { step(); } finally { CultureInfo.CurrentCulture = culture; }
	}

	protected static List<BlockEmitter> Columns { get { return Grid.CurrentLevel.EmitterArray; } }

	// Gives every block a type of its own, so that only the types a test sets match.
	protected static void Distinct() {
		// Types from 100 up stay clear of the 7 and 8 that tests set.
		int type = 100;
		foreach (Block b in Grid.CurrentLevel.GetBlocks()) b.MyType = type++;
	}

	// A block of the grid with a neighbour below it of its own type, or with none of its type around it.
	protected static Block Find(bool paired) {
		List<BlockEmitter> columns = Columns;
		for (int c = 0; c < columns.Count; c++) {
			for (int i = 0; i < columns[c].MyBlocks.Length; i++) {
				Block b = columns[c].MyBlocks[i];
				bool below = Same(b, columns[c], i + 1), around = below || Same(b, columns[c], i - 1)
					|| (c > 0 && Same(b, columns[c - 1], i)) || (c + 1 < columns.Count && Same(b, columns[c + 1], i));
				if (paired ? below : !around) return b;
			}
		}
		return null;
	}

	/// <summary>
	/// An index off the column counts as no match.
	/// </summary>
	static bool Same(Block b, BlockEmitter column, int i) { return i >= 0 && i < column.MyBlocks.Length && column.MyBlocks[i].MyType == b.MyType; }
}
