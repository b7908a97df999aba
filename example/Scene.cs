// The scene's part, which the Unity scene file and prefabs did: the camera, blank placeholder art named
// after the fields that hold it, the prefabs that the model instantiates, the tile and lock anchors and
// one object for each of the game's scripts with every field they read. The tests build the scene here too.
using UnityEngine;

public static class Scene
{
	// The board's columns and rows stand 0.7 apart; board row 0 is at the top, and lock row 3 stands just
	// above it, where the background's fifth row and the lowest wall are.
	const float Spacing = 0.7f, Left = -1.05f, BoardTop = 1.05f, LockBottom = 1.75f;

	public static void Load()
	{
		Engine.Reset();

		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.transform.position = new Vector3(0, 1.75f, -10);
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographicSize = 5f;
		camera.pixelWidth = 600;
		camera.pixelHeight = 1000;

		// Prefabs sit under an inactive root: they don't show, and their clones are active.
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);

		GameObject emptyTile = Sprite("EmptyTile", prefabs);
		GameObject wall = Sprite("Wall", prefabs);
		GameObject levelIndicator = Text("LevelIndicator", prefabs, Vector3.zero);
		Sprite("LevelIndicatorBack", levelIndicator);
		GameObject gameTile = Sprite("GameTile1", prefabs);
		Text("Number", gameTile, Vector3.zero);
		Sprite("LockIcon", gameTile);
		GameObject splash = Sprite("GameOverSplash", prefabs);
		splash.transform.position = new Vector3(0, 1.75f, 0);
		Text("GameOverText", splash, splash.transform.position);

		Transform[] tiles = new Transform[16], locks = new Transform[16];
		for (int row = 0; row < 4; row++)
			for (int column = 0; column < 4; column++)
			{
				tiles[row * 4 + column] = Anchor("Tile", column, BoardTop - Spacing * row);
				locks[row * 4 + column] = Anchor("Lock", column, LockBottom + Spacing * (3 - row));
			}

		GameObject scripts = new GameObject("Scripts");
		scripts.SetActive(false);

		DalverelGameModel model = Script<DalverelGameModel>(scripts);
		model.EmptyTile = emptyTile;
		model.Wall = wall;
		model.LevelIndicator = levelIndicator;
		model.GameTile1 = gameTile;
		model.GameOverSplash = splash;
		model.lockSprite = Art<Sprite>("lockSprite");
		model.allTilesTrans = tiles;
		model.allLocksTrans = locks;
		model.googleAnalytics = model.gameObject.AddComponent<GoogleAnalyticsV3>();

		Script<DalverelGameView>(scripts);

		// Every GUIStyle field gets a style whose background is named after it, as the scene's serialized styles.
		DalverelGUI gui = Styled(Script<DalverelGUI>(scripts));
		gui.soundOn = Art<Texture2D>("soundOn");
		gui.soundOff = Art<Texture2D>("soundOff");
		gui.styleSoundLabel.normal.background = gui.soundOn;
		Styled(Script<DalverelDialogBox>(scripts));

		DalverelAudioHandler audio = Script<DalverelAudioHandler>(scripts);
		audio.sound1 = Art<AudioClip>("sound1");
		audio.sound2 = Art<AudioClip>("sound2");
		audio.sound3 = Art<AudioClip>("sound3");
		audio.sound4 = Art<AudioClip>("sound4");

		DalverelParticleHandler particles = Script<DalverelParticleHandler>(scripts);
		particles.PSHigh = new GameObject("PSHigh").AddComponent<ParticleSystem>();
		particles.PSLow = new GameObject("PSLow").AddComponent<ParticleSystem>();
		particles.matHigh = Art<Material>("matHigh");
		particles.matLow = Art<Material>("matLow");
		particles.textures = new Texture[16];
		for (int i = 0; i < particles.textures.Length; i++)
			particles.textures[i] = Art<Texture2D>("textures" + i);

		DalverelTutorial tutorial = Script<DalverelTutorial>(scripts);
		tutorial.title = Text("title", null, new Vector3(0, 5.2f, 0));
		tutorial.title2 = Text("title2", null, new Vector3(0, 4.7f, 0));
		tutorial.text = Text("text", null, new Vector3(0, 3.9f, 0));
		tutorial.touch = Text("touch", null, new Vector3(0, -1.9f, 0));
		tutorial.BoardBack = Sprite("BoardBack", null);
		tutorial.BoardBack2 = Sprite("BoardBack2", null);
		tutorial.BoardBack2.SetActive(false);
		tutorial.icons = new[] { Art<Sprite>("icons0"), Art<Sprite>("icons1"), Art<Sprite>("icons2") };
		tutorial.actionIcon = Sprite("actionIcon", null);
		tutorial.actionIcon.transform.position = new Vector3(0, -1.9f, 0);

		// Every Awake of the scene runs here, before any Start.
		scripts.SetActive(true);
	}

	static T Art<T>(string name) where T : Object
	{
		T art = typeof(T) == typeof(Texture2D) ? (T)(Object)new Texture2D(2, 2) : (T)System.Activator.CreateInstance(typeof(T));
		art.name = name;
		return art;
	}

	static T Styled<T>(T script)
	{
		foreach (System.Reflection.FieldInfo field in typeof(T).GetFields())
			if (field.FieldType == typeof(GUIStyle))
				field.SetValue(script, new GUIStyle { normal = { background = Art<Texture2D>(field.Name) } });
		return script;
	}

	static T Script<T>(GameObject parent) where T : MonoBehaviour, new()
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	static GameObject Sprite(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.AddComponent<SpriteRenderer>().sprite = Art<Sprite>(name);
		return go;
	}

	static GameObject Text(string name, GameObject parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.position = position;
		go.AddComponent<TextMesh>();
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static Transform Anchor(string name, int column, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(Left + Spacing * column, y, 0);
		return go.transform;
	}
}
