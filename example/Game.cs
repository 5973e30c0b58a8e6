/*
 * Turns text commands, one per line, into input for the game and reports back in text. Start
 * resets the player, registers the scenes and loads Splash. Do splits each line into words and
 * dispatches on the first. Touches pass through Touch, which asks the global filter before
 * messaging the active GridManagement object. send messages any active object by name. look walks
 * every root object for shown panels, labels and the current grid. Each reply is empty on success
 * and otherwise one line ending in a newline.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

// The commands that drive the game: frames, touches, button messages, keys, and a look at the screen.
public static class Game {
	public static void Start() {
		Player.Reset();
		Scenes.Register();
		Player.LoadScene("Splash");
	}

	public static GameObject Find(string name) {
		return Player.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	public static string Do(string line) {
		// Runs of spaces give no empty words. A blank line returns an empty reply and leaves the
		// game untouched.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return string.Empty;
		try {
			switch (w[0]) {
				// Seconds are read with the invariant culture, so "0.5" is half a second even
				// under a culture that writes decimals with a comma.
				case "wait": Player.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); return string.Empty;
				case "tap": return Touch("OnTap", new TapGesture { Position = At(w) }, At(w));
				case "swipe": return Touch("OnSwipe", new SwipeGesture { StartPosition = At(w), Direction = Enum.Parse<FingerGestures.SwipeDirection>(w[3], true) }, At(w));
				case "down": return Touch("OnFingerDown", new FingerDownEvent { Position = At(w) }, At(w));
				case "move": return Touch("OnFingerMove", new FingerMotionEvent { Position = At(w) }, At(w));
				case "up": return Touch("OnFingerUp", new FingerUpEvent { Position = At(w) }, At(w));
				case "send": return Send(w);
				// Only escape is known. "key enter" reports unknown command, while a bare "key"
				// throws in the guard and reports bad command.
				case "key" when w[1] == "escape": Player.Press(KeyCode.Escape); return string.Empty;
				case "look": return Look();
			}
		} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) {
			// Missing words, unreadable numbers and unknown swipe directions end here. Any other
			// exception reaches the caller.
			return "bad command: " + line + "\n";
		}
		return "unknown command: " + line + "\n";
	}

	static Vector2 At(string[] w) { return new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)); }

	// As FingerGestures does: the global filter first, then the gesture's message to the object that takes touches.
	static string Touch(string message, object gesture, Vector2 position) {
		// A false answer for finger 0 at this point stops the touch before any object sees it.
		if (FingerGestures.GlobalTouchFilter != null && !FingerGestures.GlobalTouchFilter(0, position)) return "touch filtered\n";
		// Every touch goes to this one object, whatever lies under the point. The receiver works
		// out its target from the gesture position.
		GameObject target = Find("GridManagement");
		if (target == null) return "nothing takes touches\n";
		target.SendMessage(message, gesture);
		return string.Empty;
	}

	// What a UI button does: a message to the active object of that name, with an int, bool or string argument.
	static string Send(string[] w) {
		GameObject target = Find(w[1]);
		if (target == null) return "no active object named " + w[1] + "\n";
		// The fourth word picks the argument. "AddPoint 10" passes int 10 and "true" passes a
		// bool. Anything else passes the rest of the line rejoined, so "ShowHint Chain more"
		// passes "Chain more".
		if (w.Length < 4) target.SendMessage(w[2]);
		else if (int.TryParse(w[3], out int i)) target.SendMessage(w[2], i);
		else if (bool.TryParse(w[3], out bool b)) target.SendMessage(w[2], b);
		else target.SendMessage(w[2], string.Join(" ", w.Skip(3)));
		return string.Empty;
	}

	// The shown panels, the text of every shown label, and the current level's blocks by screen point.
	public static string Look() {
		List<string> panels = new List<string>(), labels = new List<string>();
		foreach (GameObject go in Player.Objects.Where(o => o.transform.parent == null)) Walk(go, panels, labels);
		StringBuilder s = new StringBuilder("panels: " + string.Join(", ", panels) + "\n");
		foreach (string label in labels) s.Append("  " + label + "\n");
		if (GridManagement.MyInstance != null && GridManagement.MyInstance.CurrentLevel != null && Camera.main != null) Grid(s, GridManagement.MyInstance.CurrentLevel.EmitterArray);
		return s.ToString();
	}

	static void Walk(GameObject go, List<string> panels, List<string> labels) {
		if (!go.activeSelf) return;
		UITweener tween = go.GetComponent<UITweener>();
		if (go.GetComponent<UIPanel>() != null) {
			// A panel whose tween last played in reverse counts as hidden and is skipped with all
			// its children.
			if (tween != null && tween.Reversed) return;
			panels.Add(go.name);
		}
		UILabel label = go.GetComponent<UILabel>();
		// Newlines become " / ", so a label reading "Personal Best:" over "0" prints "Personal
		// Best: / 0".
		if (label != null && label.enabled && label.text.Length > 0) labels.Add(go.name + ": " + label.text.Replace("\n", " / "));
		UITexture texture = go.GetComponent<UITexture>();
		if (texture != null && texture.mainTexture != null) labels.Add(go.name + ": [" + texture.mainTexture.name + "]");
		for (int i = 0; i < go.transform.childCount; i++) Walk(go.transform.GetChild(i).gameObject, panels, labels);
	}

	static void Grid(StringBuilder s, List<BlockEmitter> columns) {
		Camera cam = Camera.main;
		// Rows follow the longest column, and shorter columns get "." cells below their last
		// block.
		int rows = columns.Count == 0 ? 0 : columns.Max(c => c.MyBlocks.Length);
		string[] xs = new string[columns.Count], ys = new string[rows];
		string[,] cells = new string[rows, columns.Count];
		for (int c = 0; c < columns.Count; c++) {
			for (int r = 0; r < rows; r++) {
				Block block = r < columns[c].MyBlocks.Length ? columns[c].MyBlocks[r] : null;
				cells[r, c] = block == null ? "." : block.MyType.ToString();
				if (block == null) continue;
				Vector3 p = cam.WorldToScreenPoint(columns[c].transform.TransformPoint(block.MyPos));
				// Each header keeps the last rounded position seen in its column or row. A column
				// or row with no block prints "?".
				xs[c] = ((int)Math.Round(p.x)).ToString();
				ys[r] = ((int)Math.Round(p.y)).ToString();
			}
		}
		if (rows == 0) return;
		s.Append("grid: block types; columns by screen x, rows by screen y\n  y\\x " + string.Concat(xs.Select(x => (x ?? "?").PadLeft(5))) + "\n");
		for (int r = 0; r < rows; r++) {
			s.Append("  " + (ys[r] ?? "?").PadLeft(3) + " ");
			for (int c = 0; c < columns.Count; c++) s.Append(cells[r, c].PadLeft(5));
			s.Append("\n");
		}
	}
}
