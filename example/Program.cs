// The start: builds the scene, then does the player's part. Commands come on standard input, one a line;
// after each the game runs two seconds of frames and the screen is printed.
//   left | right | up | down | space | escape   that key goes down for one frame
//   click X Y                                   a click at GUI point X,Y (origin top left)
//   swipe left|right|up|down                    a touch from mid-screen, 100 px that way a frame later
//   tap                                         a touch that begins and ends
//   wait S                                      S more seconds
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	static readonly Dictionary<string, KeyCode> Keys = new Dictionary<string, KeyCode> {
		["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow, ["up"] = KeyCode.UpArrow,
		["down"] = KeyCode.DownArrow, ["space"] = KeyCode.Space, ["escape"] = KeyCode.Escape,
	};

	static readonly Dictionary<string, Vector2> Directions = new Dictionary<string, Vector2> {
		["left"] = new Vector2(-1, 0), ["right"] = new Vector2(1, 0), ["up"] = new Vector2(0, 1), ["down"] = new Vector2(0, -1),
	};

	public static void Main()
	{
		Scene.Load();
		Engine.Run(2f);
		Console.WriteLine(Screen());
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
				continue;
			if (!Play(line))
			{
				Console.WriteLine("? " + line.Trim());
				continue;
			}
			Engine.Run(2f);
			Console.WriteLine(Engine.quit ? "The game has quit." : Screen());
		}
	}

	// Feeds one command's input to the engine; false when the command is unknown.
	public static bool Play(string command)
	{
		string[] words = command.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Camera camera = Camera.main;
		Vector2 middle = new Vector2(camera.pixelWidth / 2f, camera.pixelHeight / 2f);
		if (words.Length == 1 && Keys.TryGetValue(words[0], out KeyCode key))
			Engine.PressKey(key);
		else if (words.Length == 3 && words[0] == "click" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
			&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
			Engine.Click(x, y);
		else if (words.Length == 2 && words[0] == "swipe" && Directions.TryGetValue(words[1], out Vector2 direction))
		{
			Vector2 end = new Vector2(middle.x + direction.x * 100, middle.y + direction.y * 100);
			Engine.Touch(TouchPhase.Began, middle);
			Engine.Frame();
			Engine.Touch(TouchPhase.Moved, end);
			Engine.Frame();
			Engine.Touch(TouchPhase.Ended, end);
		}
		else if (words.Length == 1 && words[0] == "tap")
		{
			Engine.Touch(TouchPhase.Began, middle);
			Engine.Frame();
			Engine.Touch(TouchPhase.Ended, middle);
		}
		else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
			Engine.Run(seconds);
		else
			return false;
		return true;
	}

	// The GUI items of the last frame, then the scene's texts from top to bottom with their sorting layer.
	public static string Screen()
	{
		List<string> lines = new List<string> { "--- screen ---" };
		foreach (GUIItem item in Engine.Drawn)
			lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} [{1:0},{2:0} {3:0}x{4:0}] \"{5}\"{6}", item.kind, item.rect.x, item.rect.y,
				item.rect.width, item.rect.height, Escape(item.text), item.style?.normal.background?.name is string bg ? " " + bg : ""));
		foreach (TextMesh text in Engine.FindAll<TextMesh>().Where(t => !string.IsNullOrEmpty(t.text))
			.OrderByDescending(t => Math.Round(t.transform.position.y, 2)).ThenBy(t => t.transform.position.x))
			lines.Add(string.Format(CultureInfo.InvariantCulture, "Text \"{0}\" at ({1:0.00}, {2:0.00}){3}", Escape(text.text),
				text.transform.position.x, text.transform.position.y, text.gameObject.renderer?.sortingLayerName is string layer ? " " + layer : ""));
		return string.Join(Environment.NewLine, lines);
	}

	static string Escape(string text) => (text ?? "").Replace("\n", "\\n");
}
