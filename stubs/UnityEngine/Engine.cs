// A plain stand-in of the Unity engine, not Unity itself. This file is the host's side: it runs the frames
// that Unity's player loop would run, takes the keys, touches and clicks for a frame, and shows what the
// last frame drew. Messages go as Unity sends them: Start once before a behaviour's first Update, then
// each frame one fixed step of 0.02 s with FixedUpdate, Update and OnGUI.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float Step = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		// Set by Application.Quit: the host ends its loop.
		public static bool quit;

		// Destroys the scene and clears time, input, the GUI and the prefs read so far, as a new launch.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				Object.Destroy(go);
			objects.Clear();
			behaviours.Clear();
			Camera.Clear();
			Input.keysDown.Clear();
			Input.frameTouches.Clear();
			GUI.drawn.Clear();
			GUI.click = null;
			PlayerPrefs.Forget();
			Time.time = 0f;
			Time.deltaTime = Step;
			quit = false;
		}

		public static void PressKey(KeyCode key) => Input.keysDown.Add(key);
		public static void Touch(TouchPhase phase, Vector2 position) => Input.frameTouches.Add(new Touch { phase = phase, position = position });
		// A click at a GUI point, origin at the top left.
		public static void Click(float x, float y) => GUI.click = new Vector2(x, y);

		public static void Frame()
		{
			Time.time += Step;
			Time.deltaTime = Step;
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			foreach (MonoBehaviour b in Live())
				if (!b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (string message in new[] { "FixedUpdate", "Update" })
				foreach (MonoBehaviour b in Live())
					if (b.started)
						Send(b, message);
			GUI.drawn.Clear();
			foreach (MonoBehaviour b in Live())
				if (b.started)
					Send(b, "OnGUI");
			Input.keysDown.Clear();
			Input.frameTouches.Clear();
			GUI.click = null;
		}

		// Runs frames for the given seconds, or until the game quits.
		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Step) && !quit; i++)
				Frame();
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy)
					yield return b;
		}

		public static IReadOnlyList<GUIItem> Drawn => GUI.drawn;

		// Every component of that type on an object active in the scene.
		public static List<T> FindAll<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
				{
					T c = go.GetComponent<T>();
					if (c != null)
						found.Add(c);
				}
			return found;
		}

		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		// Message methods are private and found by name; an exception is logged and the frame goes on, as in Unity.
		internal static void Send(MonoBehaviour target, string message)
		{
			Type type = target.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
				messages[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method == null || target.destroyed)
				return;
			try
			{
				method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
		}
	}
}
