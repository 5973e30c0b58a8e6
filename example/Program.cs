using System;
using UnityEngine;

// Plays the Unity player's part: loads the Splash scene, then runs one command a line from standard input.
public static class Program {
	public static void Main() {
		Game.Start();
		string line;
		while (!Player.HasQuit && (line = Console.ReadLine()) != null) Console.Write(Game.Do(line));
		if (!Player.HasQuit) Application.Quit();
	}
}
