/*
 * Runs a 4x4 sliding-tile game in which cells hold exponents (value n is shown as 2^n), and a
 * top-row tile pushed up into an equal lock below a four-column lock grid removes that lock.
 * Update drives a state machine. Loaded spawns two tiles, and WaitingForInput polls player
 * controls. In DoneAnimating it resets per-move flags, redraws, spawns a tile and decides between
 * more input and game over. The public Move methods rewrite gridGame, set each moving tile's
 * targetTransform and hand off to DalverelGameView for animation. Lock contents come from
 * createLocks, which leaves them in selectedPowers and selectedIndexes for initLocks or
 * generateNewLock to copy straight after, and clearing the bottom lock row adds a wall, raises the
 * level and shifts the lock rows toward the board.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton game model. Boards are indexed [column, row], with row 0 at the top, next to the lock
/// grid. The matching transform arrays are flat and ordered row * columns + column.
/// </summary>
public class DalverelGameModel : MonoBehaviour {

    /// <summary>
    /// Number of non-zero cells, recounted after each move by inputAccomplished and raised by one
    /// per spawn in checkIfGameCanContinue; cells emptied into a lock (value -1) count too, and
    /// TilesCanMove treats any count below 16 as a possible move.
    /// </summary>
    private int currentTilesAmount;
    /// <summary>
    /// Screen-space sizes in pixels, set in Start from the on-screen distance between the first two
    /// tile anchors.
    /// </summary>
    public static float tileHeight = 0;
    public static float tileGap = 0;


    /// <summary>
    /// When true, checkIfGameCanContinue does nothing, Update does not decide game over, and
    /// clearing the bottom lock row neither opens a wall nor adds lock rows.
    /// </summary>
    public static bool isInTutorial = false;

    /// <summary>
    /// The board is 4x4; MoveTilesUp, checkIfLockOpen, generateWithMinTileOnBoard and TilesCanMove
    /// also use the literal 3 as the bottom lock row, and TilesCanMove names columns 0 to 3 one by
    /// one, so changing these sizes means changing those too.
    /// </summary>
    private static int rows = 4;
    private static int columns = 4;

    public GameObject EmptyTile;
    public GameObject Wall;
    public GameObject LevelIndicator;
    public GameObject GameTile1;
    public GameObject GameOverSplash;

	/// <summary>
	/// Holds the game-over splash instance made in Update.
	/// </summary>
	public GameObject splash;
    public Sprite lockSprite;

    /// <summary>
    /// Values are exponents: 0 is empty, n above 0 draws as 2^n, and -1 marks a top-row cell whose
    /// tile just went into a lock until DoneAnimating clears it.
    /// </summary>
    public DalverelTile[,] gridGame = new DalverelTile[columns, rows];
    /// <summary>
    /// Lock row 3 is the one facing board row 0; lock values use the same exponents and 0 means no
    /// lock.
    /// </summary>
    public DalverelMovableObject[,] gridLocks = new DalverelMovableObject[columns, rows];
    public List<DalverelMovableObject> backTiles = new List<DalverelMovableObject>();
    public ArrayList walls = new ArrayList();

    /// <summary>
    /// Flat anchor arrays indexed row * columns + column, so board cell [2, 1] uses
    /// allTilesTrans[6].
    /// </summary>
    public Transform[] allLocksTrans;
    public Transform[] allTilesTrans;
    /// <summary>
    /// Number of createLocks calls since the last clearLevel; each call uses it as the difficulty
    /// level and then increments it, so after initLocks it is 4.
    /// </summary>
    private static int createLockLevel = 0;
    public bool isWallOpen;

    /// <summary>
    /// Vertical spacing between stacked walls in world units.
    /// </summary>
    private float wallYdiff = 0.7f;
    /// <summary>
    /// Set by the Move methods when anything slid, merged or entered a lock; checkIfGameCanContinue
    /// spawns a new tile only when it is true.
    /// </summary>
    private bool areTilesMoved;
    /// <summary>
    /// Output of createLocks: exponents and the distinct columns they go to, matched by position;
    /// each call overwrites them, so callers copy them straight after.
    /// </summary>
    private ArrayList selectedPowers = new ArrayList();
    private ArrayList selectedIndexes = new ArrayList();
    public GoogleAnalyticsV3 googleAnalytics;
    /// <summary>
    /// Step for the green and blue channels of wall and sample tile colors.
    /// </summary>
    private float colMult = 2f;

    public static DalverelGameModel Instance
    {
        get; 
        private set ;
    }

    /// <summary>
    /// If a second model is created, it destroys its own object and Instance stays on the first.
    /// </summary>
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        // DontDestroyOnLoad keeps this model and its grids alive across scene loads.
        DontDestroyOnLoad(gameObject);
        Camera.main.backgroundColor = new Color(0f, 0f, 0f);
    }

    void Start()
    {
        // The first two anchors are neighbouring cells in row 0, so their horizontal screen
        // distance is one cell pitch; a 100-pixel pitch gives tileHeight 90 and tileGap 10.
        Vector3 pos = Camera.main.WorldToScreenPoint(allTilesTrans[0].transform.position);
        Vector3 pos2 = Camera.main.WorldToScreenPoint(allTilesTrans[1].transform.position);
        tileHeight = (pos2.x - pos.x) * 0.9f;
        tileGap = (pos2.x - pos.x) / 10;

        Debug.Log("tileHeight: " + tileHeight);

        // Unless startTutorial below replaces it, Update sees Loaded on the next frame and spawns
        // the first two tiles.
        state = State.Loaded;

        // Every cell and lock gets an object before initLocks writes lock values into gridLocks.
        for (int i = 0; i < (columns); i++)
        {
            for (int j = 0; j < (rows); j++)
            {
                gridGame[i, j] = new DalverelTile(i, j);
                gridGame[i, j].value = 0;
                gridGame[i, j].mergeable = true;
                gridGame[i, j].gameObject = null;
                gridGame[i, j].targetTransform = null;
                gridGame[i, j].shouldFade = false;
                gridGame[i, j].isFading = false;
                gridGame[i, j].popOnFirstDraw = false;
            }
        }

        for (int i = 0; i < (columns); i++)
        {
            for (int j = 0; j < (rows); j++)
            {
                gridLocks[i, j] = new DalverelMovableObject();
                gridLocks[i, j].lockValue = 0;
            }
        }
        initLocks();
        instantiateWalls();
        drawGameTilesBackgrounds();

        // A missing key means first launch: the tutorial runs and the flag is set to 1 so later
        // launches skip it; a stored 0 also starts it once.
        if (UnityEngine.PlayerPrefs.HasKey("TutorialFirst"))
        {
            if (UnityEngine.PlayerPrefs.GetInt("TutorialFirst") == 0)
            {
                startTutorial();
                UnityEngine.PlayerPrefs.SetInt("TutorialFirst", 1);
            }
        }
        else
        {
            UnityEngine.PlayerPrefs.SetInt("TutorialFirst", 0);
            // startTutorial calls clearLevel, which destroys the walls and empties the lock and
            // tile grids created above.
            startTutorial();
            UnityEngine.PlayerPrefs.SetInt("TutorialFirst", 1);
        }
        UnityEngine.PlayerPrefs.Save();
    }
    /// <summary>
    /// Update branches on these; Initialization, InputRecieved, MenuOpen, Animating, GameOver and
    /// InTutorial only log there.
    /// </summary>
    public enum State
    {
        Initialization = 0,
        Loaded,
        WaitingForInput,
        InputRecieved,
        Animating,
        DoneAnimating,
        GameOver,
        MenuOpen,
        InTutorial,
        WaitingForTutorialInput,
    }
    /// <summary>
    /// Static, so other classes can read and set it without the instance.
    /// </summary>
    public static State state;
    void Update () {
        if (state == State.Initialization || state == State.InputRecieved || state == State.MenuOpen)
		{
			Debug.Log ("State.Initialization || State.InputRecieved");
		} else if (state == State.Loaded)
        {
            Debug.Log("State.Loaded");
            // Switching to WaitingForInput first makes this spawn run once; two random tiles are
            // placed and then both grids are drawn.
            state = State.WaitingForInput;
            generateRandomTile();
            generateRandomTile();
            DrawGameTiles();
            DrawLockTiles();
        }
        else if (state == State.WaitingForInput)
		{
			Debug.Log ("State.WaitingForInput");
            DalverelPlayerControls.checkForSwipe();
            DalverelPlayerControls.checkForKeypress();
        }
        else if (state == State.DoneAnimating)
        {
            Debug.Log("State.DoneAnimating");
            // Per-move flags are reset so the next move starts with every cell mergeable and no
            // pending animation targets.
            isWallOpen = false;
            foreach (DalverelTile tile in Instance.gridGame)
            {
                tile.targetTransform = null;
                tile.mergeable = true;
            }
            for (int j = 0; j < rows; j++)
            {
                for (int i = 0; i < columns; i++)
                {
                    // -1 cells are the ones MoveTilesUp emptied into locks; they stay blocked
                    // during that move's slide and only become empty here.
                    if (gridGame[i, j].value == -1)
                    {
                        gridGame[i, j].value = 0;
                    }
                    gridGame[i, j].shouldFade = false;
                }
            }
			DrawGameTiles();
			DrawLockTiles();
			// Spawns a new tile when the move changed the board, or saves the best level and sets
			// GameOver when nothing can move.
			checkIfGameCanContinue();
            // popOnFirstDraw is still set on cells merged during the move, since clearPopUps only
            // runs at the start of the next move.
            if (shouldPlayMergeSound())
            {
                DalverelAudioHandler.Instance.source2.PlayDelayed(0.09f);
            }
            DalverelGameView.isPopping = true;
            DalverelGameView.isPoppingReversed = false;
            if (!isInTutorial)
			{
				// TilesCanMove is asked again because checkIfGameCanContinue may just have filled
				// the last empty cell.
				if (TilesCanMove())
				{
					state = State.WaitingForInput;
				} else
				{
					// The new tile filled the board: this saves the best level and sets GameOver.
					checkIfGameCanContinue();
					splash = Instantiate(GameOverSplash, GameOverSplash.transform.position, GameOverSplash.transform.rotation) as GameObject;
					splash.GetComponentInChildren<MeshRenderer>().sortingLayerName = "Splash";
					if (Application.systemLanguage == SystemLanguage.Turkish)
					{
						splash.GetComponentInChildren<TextMesh>().text = "OYUN BITTI";
					}
					else
					{
						splash.GetComponentInChildren<TextMesh>().text = "GAME OVER";
					}
					// The splash starts fully transparent in both its sprite and its text.
					Color tempCol = splash.GetComponentInChildren<SpriteRenderer>().color;
					tempCol.a = 0;
					splash.GetComponentInChildren<SpriteRenderer>().color = tempCol;
					Color textTempColor = splash.GetComponentInChildren<TextMesh>().color;
					textTempColor.a = 0;
					splash.GetComponentInChildren<TextMesh>().color = textTempColor;
				}
			}
        }else
            if(state == State.Animating)
        {
            Debug.Log("State.Animating");
        }
        else if(state == State.GameOver)
        {
            Debug.Log("State.GameOver");
        }
        else if(state == State.InTutorial)
        {
            Debug.Log("State.InTutorial");
        }
        else if (state == State.WaitingForTutorialInput)
        {
            Debug.Log("State.WaitingForTutorialInput");
            DrawGameTiles();
            DrawLockTiles();
            DalverelPlayerControls.checkForKeypress();
            DalverelPlayerControls.checkForSwipe();
        }
        // Escape is checked in every state, including during animation and the tutorial, and hands
        // control to the quit dialog.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            state = State.MenuOpen;
            
            DalverelDialogBox.Instance.setDialog(DalverelDialogBox.Action.Quit);
        }
    }

    //move logic
    public void MoveTilesLeft()
    {
        // Slides each row left one step at a time: the tile at column i is carried through k = i-1
        // down to 0, moving into each empty cell, or merging once with an equal mergeable tile and
        // stopping there. Its object still sits at cell i, so targetTransform on cell i records
        // where the view should animate it.
        clearPopUps();
        areTilesMoved = false;
        for (int j = 0; j < rows; j++)
        {
            // Scanning from the left edge lets tiles nearer the wall settle first, so later tiles
            // stop against them.
            for (int i = 0; i < columns; i++)
            {
                if (gridGame[i, j].value == 0)
                {
                    continue;
                }
                for (int k = i - 1; k >= 0; k--)
                {
                    if (gridGame[k, j].value == 0)
                    {
                        gridGame[k, j].value = gridGame[k + 1, j].value;
                        gridGame[k + 1, j].value = 0;
                        gridGame[i, j].targetTransform = allTilesTrans[j * columns + k];
                        areTilesMoved = true;
                    }
                    else if (gridGame[k, j].value == gridGame[k + 1, j].value && gridGame[k, j].mergeable)
                    {
                        // Merging adds one to the exponent, doubling the shown number: two 3s (8)
                        // become a 4 (16).
                        gridGame[k, j].value++;
                        gridGame[k, j].mergeable = false;
                        // Also blocking cell k-1 matters because a later tile's scan keeps
                        // comparing neighbouring pairs past a blocking tile. In [2,1,1,3] the 1s
                        // merge to give [2,2,0,3], and when the 3 slides, columns 0 and 1 stay
                        // apart. At k = 0 the index is out of range and the exception is ignored.
                        try
                        {
                            gridGame[k - 1, j].mergeable = false;
                        }
                        catch (Exception e)
                        {

                        }
                        gridGame[k, j].popOnFirstDraw = true;
                        gridGame[k + 1, j].value = 0;
                        gridGame[i, j].targetTransform = allTilesTrans[j * columns + k];
                        areTilesMoved = true;
                        break;
                    }
                }
            }
        }
        inputAccomplished();
    }

    public void MoveTilesRight()
    {
        // Mirror of MoveTilesLeft: each row is scanned from the right edge and tiles are carried
        // toward column 3; the extra blocked cell is k+1, ignored past the right edge.
        clearPopUps();
        areTilesMoved = false;
        for (int j = 0; j < rows; j++)
        {
            for (int i = (columns - 1); i >= 0; i--)
            {
                if (gridGame[i, j].value == 0)
                {
                    continue;
                }
                for (int k = (i + 1); k < columns; k++)
                {
                    if (gridGame[k, j].value == 0)
                    {
                        gridGame[k, j].value = gridGame[k - 1, j].value;
                        gridGame[k - 1, j].value = 0;
                        gridGame[i, j].targetTransform = allTilesTrans[j * columns + k];
                        areTilesMoved = true;
                    }
                    else if (gridGame[k, j].value == gridGame[k - 1, j].value && gridGame[k, j].mergeable)
                    {
                        gridGame[k, j].value++;
                        gridGame[k, j].mergeable = false;
                        try
                        {
                            gridGame[k + 1, j].mergeable = false;
                        }
                        catch (Exception e)
                        {

                        }
                        gridGame[k, j].popOnFirstDraw = true;
                        gridGame[k - 1, j].value = 0;
                        gridGame[i, j].targetTransform = allTilesTrans[j * columns + k];
                        areTilesMoved = true;
                        break;
                    }
                }
            }
        }
        inputAccomplished();
    }

    /// <summary>
    /// Before sliding, each top-row tile whose exponent equals the lock below it in lock row 3 goes
    /// into that lock: the cell becomes -1, its tile animates to the lock anchor and fades, and the
    /// lock value and object are removed.
    /// </summary>
    public void MoveTilesUp()
    {
        clearPopUps();
        areTilesMoved = false;
        for (int i = 0; i < columns; i++)
        {
            // value != 0 keeps an empty cell from matching an empty lock slot, since both are 0.
            if (gridGame[i, 0].value != 0 && gridGame[i, 0].value == gridLocks[i, 3].lockValue)
            {
                gridGame[i, 0].value = -1;

                gridGame[i, 0].targetTransform = allLocksTrans[columns * 3 + i];
                gridGame[i, 0].shouldFade = true;
                DalverelGameView.isFading = true;
                gridLocks[i, 3].lockValue = 0;
                Destroy(gridLocks[i, 3].gameObject);
                areTilesMoved = true;
                DalverelAudioHandler.Instance.source2.PlayDelayed(0.09f);

            }
        }
        // checkIfLockOpen runs before the slide, so an opening wall sets Animating and shifts the
        // lock rows before inputAccomplished starts the tile animation.
        if (!isInTutorial)
		{
			checkIfLockOpen();
		}

        for (int i = 0; i < columns; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                // Skipping values below 1 keeps a -1 cell in place; since -1 is neither 0 nor
                // equal to any tile, nothing slides into or merges with it during this move.
                if (gridGame[i, j].value <= 0)
                {
                    continue;
                }
                for (int k = j - 1; k >= 0; k--)
                {
                    if (gridGame[i, k].value == 0)
                    {
                        gridGame[i, k].value = gridGame[i, k + 1].value;
                        gridGame[i, k + 1].value = 0;
                        // Vertical moves walk a column, so the anchor index uses k as the row: k *
                        // columns + i.
                        gridGame[i, j].targetTransform = allTilesTrans[k * columns + i];
                        areTilesMoved = true;

                    }
                    else if (gridGame[i, k].value == gridGame[i, k + 1].value && gridGame[i, k].mergeable)
                    {
                        gridGame[i, k].value++;
                        gridGame[i, k].mergeable = false;
                        try
                        {
                            gridGame[i, k - 1].mergeable = false;
                        }
                        catch (Exception e)
                        {

                        }
                        gridGame[i, k].popOnFirstDraw = true;
                        gridGame[i, k + 1].value = 0;
                        gridGame[i, j].targetTransform = allTilesTrans[k * columns + i];
                        areTilesMoved = true;
                        break;
                    }
                }
            }
        }
        inputAccomplished();
    }

    /// <summary>
    /// Mirror of MoveTilesUp's slide without the lock step: tiles in each column are carried toward
    /// row 3, scanning from the bottom so lower tiles settle first.
    /// </summary>
    public void MoveTilesDown()
    {
        clearPopUps();
        areTilesMoved = false;
        for (int i = 0; i < columns; i++)
        {
            for (int j = rows - 1; j >= 0; j--)
            {
                if (gridGame[i, j].value == 0)
                {
                    continue;
                }
                for (int k = j + 1; k < rows; k++)
                {
                    if (gridGame[i, k].value == 0)
                    {
                        gridGame[i, k].value = gridGame[i, k - 1].value;
                        gridGame[i, k - 1].value = 0;
                        gridGame[i, j].targetTransform = allTilesTrans[k * columns + i];
                        areTilesMoved = true;
                    }
                    else if (gridGame[i, k].value == gridGame[i, k - 1].value && gridGame[i, k].mergeable)
                    {
                        gridGame[i, k].value++;
                        gridGame[i, k].mergeable = false;
                        try
                        {
                            gridGame[i, k + 1].mergeable = false;
                        }
                        catch (Exception e)
                        {

                        }
                        gridGame[i, k].popOnFirstDraw = true;
                        gridGame[i, k - 1].value = 0;
                        gridGame[i, j].targetTransform = allTilesTrans[k * columns + i];
                        areTilesMoved = true;
                        break;
                    }
                }
            }
        }
        inputAccomplished();
    }

    /// <summary>
    /// Stacks five walls from y 1.75 upward in steps of wallYdiff, each carrying one level label
    /// per column numbered 1 to 5. Colors shift with i: with colMult 2, wall 2 gets green (95 +
    /// 8)/255 and blue (92 - 4)/255.
    /// </summary>
    public void instantiateWalls()
    {
        for (int i = 0; i < 5; i ++)
        {
            Vector3 position1 = new Vector3(0, 1.75f + wallYdiff * i, 0);
            Quaternion rotation1 = new Quaternion(0, 0, 0, 0);
            DalverelMovableObject wall = new DalverelMovableObject();
            wall.gameObject = Instantiate(Wall, position1, rotation1) as GameObject;
            for (int j = 0; j < columns; j++)
            {
                GameObject levelNumText;
                Vector3 position = new Vector3(-1.05f + 0.7f * j, 1.75f + wallYdiff * i, 0);
                Quaternion rotation = new Quaternion(0, 0, 0, 0);
                levelNumText = Instantiate(LevelIndicator, position, rotation) as GameObject;
                // Parenting each label to its wall makes it move with the wall.
                levelNumText.transform.parent = wall.gameObject.transform;
                levelNumText.GetComponent<MeshRenderer>().sortingLayerName = "LevelNumbers2";
                levelNumText.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "LevelNumbers";
                levelNumText.GetComponentInChildren<SpriteRenderer>().color = DalverelColors.colorDoorForLevel(i);
                levelNumText.GetComponent<TextMesh>().text = "" + (i + 1);
            }
            wall.gameObject.GetComponent<SpriteRenderer>().color = new Color(178 / 255f, (95f + i * colMult * 2) / 255f, (92 - i * colMult) / 255f);
            walls.Add(wall);
        }
    }

    /// <summary>
    /// Adds one wall rather than removing any: it is placed one step above the five from
    /// instantiateWalls, labelled and colored for createLockLevel + 2, then a sound plays and
    /// DalverelGameView.moveWallToSide is called.
    /// </summary>
    public void removeWalls()
    {
        Vector3 position1 = new Vector3(0, 1.75f + wallYdiff * 5, 0);
        Quaternion rotation1 = new Quaternion(0, 0, 0, 0);
        DalverelMovableObject wall = new DalverelMovableObject();
        wall.gameObject = Instantiate(Wall, position1, rotation1) as GameObject;
        for (int j = 0; j < columns; j++)
        {
            GameObject levelNumText;
            Vector3 position = new Vector3(-1.05f + 0.7f * j, 1.75f + wallYdiff * 5, 0);
            Quaternion rotation = new Quaternion(0, 0, 0, 0);
            levelNumText = Instantiate(LevelIndicator, position, rotation) as GameObject;
            levelNumText.transform.parent = wall.gameObject.transform;
            levelNumText.GetComponent<MeshRenderer>().sortingLayerName = "LevelNumbers2";
            levelNumText.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "LevelNumbers";
            levelNumText.GetComponentInChildren<SpriteRenderer>().color = DalverelColors.colorDoorForLevel(createLockLevel + 2);
            levelNumText.GetComponent<TextMesh>().text = "" + (createLockLevel + 2);
            
        }
        wall.gameObject.GetComponent<SpriteRenderer>().color = new Color(178 / 255f, (95f + (createLockLevel + 2) * colMult * 2) / 255f, (92 - (createLockLevel + 2) * colMult) / 255f);
        walls.Add(wall);
        DalverelAudioHandler.Instance.source3.PlayDelayed(0.1f);
        DalverelGameView.moveWallToSide();
    }

    //draw functions
    public void DrawGameTiles()
    {
        // Rebuilds tile objects from scratch on each call: all existing ones are destroyed and one
        // is made per cell with a positive value, so 0 and -1 cells show nothing.
        foreach (DalverelTile gridTile in Instance.gridGame)
        {
            Destroy(gridTile.gameObject);
            gridTile.gameObject = null;
        }
        for (int j = 0; j < columns; j++)
        {
            for (int i = 0; i < rows; i++)
            {
                if (gridGame[j, i].value > 0)
                {
                    Transform anchor = allTilesTrans[i * columns + j];
                    int value = gridGame[j, i].value;
                    gridGame[j, i].gameObject = Instantiate(GameTile1, anchor.position, anchor.rotation) as GameObject;
                    gridGame[j, i].gameObject.transform.localScale = new Vector3(0.22f, 0.22f, 0f);
                    gridGame[j, i].gameObject.GetComponentInChildren<MeshRenderer>().sortingLayerName = "DiceTileNumbers";
                    gridGame[j, i].gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "DiceTiles";
                    gridGame[j, i].gameObject.GetComponent<SpriteRenderer>().color = DalverelColors.colorTileBackgroundForLevel(gridGame[j, i].value);
                    // The label shows 2^value, and its text shrinks by 0.011 per exponent: value
                    // 10 (1024) gets scale 0.09.
                    gridGame[j, i].gameObject.GetComponentInChildren<TextMesh>().text = "" + Mathf.Pow(2, value);
                    gridGame[j, i].gameObject.GetComponentInChildren<TextMesh>().transform.localScale = new Vector3(0.2f - 0.011f * value, 0.2f - 0.011f * value, 0f);
                    gridGame[j, i].gameObject.GetComponentInChildren<TextMesh>().color = DalverelColors.colorTileLabelForLevel(gridGame[j, i].value);
                }
            }
        }
    }

    /// <summary>
    /// Same rebuild for locks, using the lock anchors, lock sorting layers and colors, and
    /// lockSprite on the second SpriteRenderer returned by GetComponentsInChildren; here the text
    /// shrinks by 0.01 per exponent.
    /// </summary>
    private void DrawLockTiles()
    {
        foreach (DalverelMovableObject gridTile in Instance.gridLocks)
        {
            Destroy(gridTile.gameObject);
            gridTile.gameObject = null;
        }
        for (int j = 0; j < columns; j++)
        {
            for (int i = 0; i < rows; i++)
            {
                if (gridLocks[j, i].lockValue != 0)
                {
                    Transform anchor = allLocksTrans[i * columns + j];
                    int value = gridLocks[j, i].lockValue;
                    gridLocks[j, i].gameObject = Instantiate(GameTile1, anchor.position, anchor.rotation) as GameObject;
                    gridLocks[j, i].gameObject.transform.localScale = new Vector3(0.22f, 0.22f, 0f);
                    gridLocks[j, i].gameObject.GetComponentInChildren<MeshRenderer>().sortingLayerName = "LockTileNumbers";
                    gridLocks[j, i].gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "LockTiles";
                    gridLocks[j, i].gameObject.GetComponent<SpriteRenderer>().color = DalverelColors.colorLockBackgroundForLevel(value);
                    gridLocks[j, i].gameObject.GetComponentInChildren<TextMesh>().text = "" + Mathf.Pow(2, value);
                    gridLocks[j, i].gameObject.GetComponentsInChildren<SpriteRenderer>()[1].sprite = lockSprite;
                    gridLocks[j, i].gameObject.GetComponentInChildren<TextMesh>().transform.localScale = new Vector3(0.2f - 0.01f * value, 0.2f - 0.01f * value, 0f);
                    gridLocks[j, i].gameObject.GetComponentInChildren<TextMesh>().color = DalverelColors.colorLockLabelForLevel(value);
                }
            }
        }
    }

    /// <summary>
    /// Places rows + 1 backgrounds per column, 20 in all, at 0.7 spacing from (-1.05, -1.05); the
    /// fifth row lands at y 1.75, the height of the lowest wall from instantiateWalls. clearLevel
    /// leaves these in place.
    /// </summary>
    private void drawGameTilesBackgrounds()
    {
        for (int j = 0; j < columns; j++)
        {
            for (int i = 0; i <= rows; i++)
            {
                Vector3 position = new Vector3(-1.05f + 0.7f * j, -1.05f + 0.7f * i, 0);
                Quaternion rotation = new Quaternion(0, 0, 0, 0);
                DalverelMovableObject backTile = new DalverelMovableObject();
                backTile.gameObject = Instantiate(EmptyTile, position, rotation) as GameObject;
                backTile.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "BoardTiles"; 
                backTile.gameObject.GetComponent<SpriteRenderer>().color = new Color(139 / 255f, 104f / 255f, 86 / 255f);
                backTiles.Add(backTile);
            }
        }
    }

    /// <summary>
    /// Fills lock rows from the bottom (row 3) up with one createLocks call each, so the row facing
    /// the board gets level 0 and row 0 gets level 3; each call's selections must be copied before
    /// the next call replaces them.
    /// </summary>
    private void initLocks()
    {
        for (int i = rows - 1; i >= 0; i--)
        {
            createLocks();
            for (int j = 0; j < selectedIndexes.Count; j++)
            {
                gridLocks[(int)selectedIndexes[j], i].lockValue = (int)selectedPowers[j];
            }
        }
    }

    //lock functions

    private void checkIfLockOpen()
    {
        // The wall opens only when every lock in row 3 is 0, that is when the last one in that row
        // has just been removed.
        isWallOpen = true;
        for (int i = 0; i < columns; i++)
        {
            if (gridLocks[i, 3].lockValue != 0)
            {
                isWallOpen = false;
            }
        }
        if (isWallOpen)
        {
            // Update only logs in Animating, so input is not polled while the wall moves.
            state = State.Animating;
            DalverelGUI.level ++;
            removeWalls();
            if (!isInTutorial)
            {
                generateNewLock();
            }
        }
    }

    /// <summary>
    /// Shifts every lock value one row toward the board, overwriting row 3 (already all 0 when
    /// called from checkIfLockOpen), then fills the emptied row 0 from a fresh createLocks call at
    /// the next level. Only values move; DrawLockTiles rebuilds the objects.
    /// </summary>
    private void generateNewLock()
    {
        for (int i = 0; i < columns; i++)
        {
            for (int j = rows - 1; j > 0; j--)
            {
                gridLocks[i, j].lockValue = gridLocks[i, j - 1].lockValue;
            }
        }
        for (int i = 0; i < columns; i++)
        {
            gridLocks[i, 0].lockValue = 0;
        }
        createLocks();
        for (int j = 0; j < selectedIndexes.Count; j++)
        {
            gridLocks[(int)selectedIndexes[j], 0].lockValue = (int)selectedPowers[j];
        }
    }

    /// <summary>
    /// Returns the smallest non-zero exponent on the board; 20 is the start value, and if no tile
    /// is below it, as on an empty board, the result is 1.
    /// </summary>
    private int getMinimumTileOnBoard()
    {
        int minimum = 20;

        for (int j = 0; j < rows; j++)
        {
            for (int i = 0; i < columns; i++)
            {
                if (gridGame[i, j].value != 0 && gridGame[i, j].value < minimum)
                {
                    minimum = gridGame[i, j].value;
                }
            }
        }
        if (minimum == 20)
        {
            minimum = 1;
        }

        return minimum;
    }

    /// <summary>
    /// Picks the exponent for a new tile from DalverelDynamics' average at the bottom lock row's
    /// level: normally the floor or ceiling of that average, but the board's smallest tile whenever
    /// that is below the floor.
    /// </summary>
    private int generateWithMinTileOnBoard()
    {
        int minimum = getMinimumTileOnBoard();
        int chosen = 0;
        // Subtracting rows undoes the createLocks calls of initLocks, one for each lock row. This
        // gives the level of the lock set currently in the bottom row.
        int avg = createLockLevel - rows;
        DalverelDynamics.setLevel(avg);
        float tileAvg = DalverelDynamics.tileAvg();
        int floorTileAvg = (int)tileAvg;
        int ceilTileAvg = floorTileAvg + 1;
        // ratio works out to ceil - tileAvg, the weight of the floor: tileAvg 2.3 gives floor 2,
        // ceil 3 and ratio 0.7, and a whole tileAvg such as 2.0 gives ratio 1.
        float ratio = ((tileAvg - ceilTileAvg) / (floorTileAvg - ceilTileAvg));
        DalverelParticleHandler.Instance.updateValues(ratio, floorTileAvg);

        // When the floor would be rare but a bottom-row lock needs exactly that exponent, its
        // chance is raised to 0.2.
        if (ratio < 0.2f)
        {
            bool isLockPowerFloor = false;
            for (int i = 0; i < columns; i++)
            {
                if (gridLocks[i, 3].lockValue == floorTileAvg)
                {
                    isLockPowerFloor = true;
                }
            }
            if (isLockPowerFloor)
            {
                ratio = 0.2f;
            }
        }
        Debug.Log("ratio :" + ratio);
        // A floor above the smallest board tile yields that smallest tile instead. Otherwise
        // Range(1, 1000) returns 1 to 999, so ratio 0.7 picks the floor for 699 of 999 draws and
        // ratio 1 always does.
        if (floorTileAvg > minimum)
        {
            chosen = minimum;
        }else if (UnityEngine.Random.Range(1, 1000) < ratio * 1000)
        {
            //floor
            chosen = floorTileAvg;
        }
        else
        {
            //ceil
            chosen = ceilTileAvg;
        }

        return chosen;
    }

    /// <summary>
    /// Draws random cells until one with value 0 comes up, so the loop only ends if at least one
    /// empty cell exists; the value is redrawn on each try.
    /// </summary>
    private void generateRandomTile()
    {
        int column;
        int row;
        int value;
        do
        {
            column = UnityEngine.Random.Range(0, columns);
            row = UnityEngine.Random.Range(0, rows);
            value = generateWithMinTileOnBoard();
        } while (gridGame[column, row].value != 0);
        gridGame[column, row].value = value;
    }

    /// <summary>
    /// Starts the view's move animation, then recounts occupied cells for TilesCanMove; -1 cells
    /// count as occupied.
    /// </summary>
    private void inputAccomplished()
    {
        Debug.Log("inputAccomplished");
        DalverelGameView.Instance.moveTileToTargets();
        currentTilesAmount = 0;
        for (int i = 0; i < columns; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                if (gridGame[i, j].value != 0)
                {
                    currentTilesAmount++;
                }
            }
        }
        
    }

    /// <summary>
    /// Reports whether a move can still change anything: a count below 16, a top tile matching the
    /// lock below it, or any cell that is empty or has an equal or empty neighbour.
    /// </summary>
    public bool TilesCanMove()
    {
        if (currentTilesAmount < (columns * rows))
        {
            return true;
        }
        // With a full board these tile values are all non-zero, so an empty lock (0) never matches
        // here.
        if (gridLocks[0, 3].lockValue == gridGame[0, 0].value ||
            gridLocks[1, 3].lockValue == gridGame[1, 0].value ||
            gridLocks[2, 3].lockValue == gridGame[2, 0].value ||
            gridLocks[3, 3].lockValue == gridGame[3, 0].value)
        {
            return true;
        }
        for (int j = 0; j < rows; j++)
        {
            for (int i = 0; i < columns; i++)
            {
                if(gridGame[i,j].value == 0)
                {
                    return true;
                }
                // Edge cells look past the board; the IndexOutOfRangeException from those lookups
                // is caught and that side is skipped.
                try
                {
                    if (gridGame[i - 1, j].value == 0 || gridGame[i, j].value == gridGame[i - 1, j].value)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {

                }
                try
                {

                if (gridGame[i + 1, j].value == 0 || gridGame[i, j].value == gridGame[i + 1, j].value)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {

                }
                try
                {
                    if (gridGame[i, j - 1].value == 0 || gridGame[i, j].value == gridGame[i, j - 1].value)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {

                }
                try
                {
                    if (gridGame[i, j + 1].value == 0 || gridGame[i, j].value == gridGame[i, j + 1].value)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {

                }
            }
        }
        return false;
    }

    /// <summary>
    /// Draws a column of 14 sample tiles labelled 2^0 to 2^13 at x -4.6, with colors stepping like
    /// the walls.
    /// </summary>
    public void createTestTiles()
    {
        Quaternion rotation = new Quaternion(0, 0, 0, 0);
        for (int i = 0; i < 14; i++)
        {
            GameObject sampleTile;
            Vector3 position = new Vector3(-4.6f, -4.75f + 0.7f * i, 0);
            sampleTile = Instantiate(GameTile1, position, rotation) as GameObject;
            sampleTile.transform.localScale = new Vector3(0.22f, 0.22f, 0f);
            sampleTile.GetComponentInChildren<MeshRenderer>().sortingLayerName = "LevelNumbers2";
            sampleTile.GetComponent<SpriteRenderer>().sortingLayerName = "LevelNumbers";
            sampleTile.GetComponent<SpriteRenderer>().color = new Color(78 / 255f, (95f + i * colMult * 2) / 255f, (92f - i * colMult) / 255f);
            sampleTile.GetComponentInChildren<TextMesh>().text = "" + Mathf.Pow(2, i);
            sampleTile.GetComponentInChildren<TextMesh>().transform.localScale = new Vector3(0.2f - 0.01f * i, 0.2f - 0.01f * i, 0f);
        }

    }

    /// <summary>
    /// Builds one lock row at level createLockLevel: the lock total is split into its powers of two
    /// from 2^tileAvg up, at most the three largest are kept, and each goes to a distinct random
    /// column. With lockTotal 52 and tileAvg 2, the mask is 52 &gt;&gt; 2 = 13 = 1101b, giving
    /// powers 2, 4 and 5 (4 + 16 + 32 = 52).
    /// </summary>
    public void createLocks()
    {
        DalverelDynamics.setLevel(createLockLevel);
        createLockLevel++;
        int tileAvg = (int)DalverelDynamics.tileAvg();
        int lockTotal = (int)DalverelDynamics.lockTotal();
        // This evaluates as (random % lockTotal) / 2, adding 0 up to (lockTotal - 1) / 2;
        // lockTotal must be non-zero or the modulo throws DivideByZeroException.
        lockTotal += UnityEngine.Random.Range(1, 1000000) % lockTotal / 2;

        // Bits below 2^tileAvg are dropped, so no lock exponent is below tileAvg.
        int mask = lockTotal >> tileAvg;
        selectedPowers = new ArrayList();
        int pow = tileAvg;
        while (mask > 0)
        {
            int bit = mask % 2;
            mask >>= 1;
            if (bit > 0)
            {
                selectedPowers.Add(pow);
            }
            pow += 1;
        }
        // Bits are read from the lowest, so removing at index 0 drops the smallest powers first.
        while (selectedPowers.Count > 3)
        {
            selectedPowers.RemoveAt(0);
        }
        ArrayList helperIndexes = new ArrayList();
        for (int i = 0; i < columns; i++)
        {
            helperIndexes.Add(i);
        }
        selectedIndexes = new ArrayList();
        // Removing each chosen column from helperIndexes keeps columns distinct; at most three
        // powers are placed, so the four columns always suffice.
        for (int i = 0; i < selectedPowers.Count; i++)
        {
            int index = UnityEngine.Random.Range(1, 1000000) % helperIndexes.Count;
            selectedIndexes.Add(helperIndexes[index]);
            helperIndexes.RemoveAt(index);
        }
    }

    /// <summary>
    /// Returns the model to a blank board: view flags off, counters and createLockLevel reset,
    /// tile, lock and wall objects destroyed, and fresh grids and wall list allocated. Locks stay
    /// unfilled and walls absent, and backTiles and DalverelGUI.level are untouched, so callers
    /// rebuild locks and walls afterwards.
    /// </summary>
    public void clearLevel()
    {
        Camera.main.backgroundColor = new Color(0f, 0f, 0f);
        Debug.Log("level cleared");
        // In Initialization Update only logs until a caller sets another state.
        state = State.Initialization;
        DalverelGameView.isMoving = false;
        DalverelGameView.isWallTriggered = false;
        DalverelGameView.isTilesMovingUp = false;
        DalverelGameView.isEverythingMovingDown = false;
        currentTilesAmount = 0;
        createLockLevel = 0;
        isWallOpen = false;
        areTilesMoved = false;
        foreach (DalverelTile gridTile in gridGame)
        {
            if (gridTile.gameObject != null)
            {
                Destroy(gridTile.gameObject);
            }
            gridTile.gameObject = null;
        }
        foreach (DalverelMovableObject gridTile in gridLocks)
        {
            if (gridTile.gameObject != null)
            {
                Destroy(gridTile.gameObject);
            }
            gridTile.gameObject = null;
        }
        foreach (DalverelMovableObject wall in walls)
        {
            if (wall.gameObject != null)
            {
                Destroy(wall.gameObject);
            }
            wall.gameObject = null;
        }
        // Fresh arrays replace the old ones, so a reference to the previous grids held elsewhere
        // keeps the old cells.
        gridGame = new DalverelTile[columns, rows];
        gridLocks = new DalverelMovableObject[columns, rows];
        walls = new ArrayList();



        for (int i = 0; i < (columns); i++)
        {
            for (int j = 0; j < (rows); j++)
            {
                gridGame[i, j] = new DalverelTile(i, j);
                gridGame[i, j].value = 0;
                gridGame[i, j].mergeable = true;
                gridGame[i, j].gameObject = null;
                gridGame[i, j].targetTransform = null;
            }
        }

        for (int i = 0; i < (columns); i++)
        {
            for (int j = 0; j < (rows); j++)
            {
                gridLocks[i, j] = new DalverelMovableObject();
                gridLocks[i, j].lockValue = 0;
            }
        }
    }

    /// <summary>
    /// After clearing, Loaded makes the next Update spawn two tiles and draw; locks restart from
    /// level 0 because clearLevel reset createLockLevel.
    /// </summary>
    public void restartLevel()
    {
        clearLevel();
        state = State.Loaded;
        Debug.Log("state loaded");
        initLocks();
        instantiateWalls();
    }

    /// <summary>
    /// Clears the board and hands control to DalverelTutorial; in InTutorial Update does not poll
    /// input.
    /// </summary>
    public void startTutorial()
    {
        clearLevel();
        state = State.InTutorial;
        DalverelTutorial.Instance.startTutorial();
    }

    /// <summary>
    /// Runs at the start of each move, so only merges from that move have popOnFirstDraw set when
    /// DoneAnimating asks shouldPlayMergeSound.
    /// </summary>
    public void clearPopUps()
    {
        for (int i = 0; i < columns; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                DalverelGameModel.Instance.gridGame[i, j].popOnFirstDraw = false;
            }
        }
    }

    /// <summary>
    /// True if any cell merged in the current move.
    /// </summary>
    public bool shouldPlayMergeSound()
    {
        for (int i = 0; i < columns; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                if (DalverelGameModel.Instance.gridGame[i, j].popOnFirstDraw)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Does nothing in the tutorial. Otherwise, while a move is possible it spawns a tile only
    /// after a move that changed the board, then redraws. If no move is possible it stores the
    /// level as Best when higher than the saved value or when none is saved, and sets GameOver.
    /// </summary>
    public void checkIfGameCanContinue()
    {
        if (!isInTutorial)
        {
            if (TilesCanMove())
            {
                if (areTilesMoved)
                {
                    generateRandomTile();
                    // Keeps the count in step without a recount, since the new tile fills one
                    // empty cell.
                    currentTilesAmount++;
                }
                DrawGameTiles();
            }
            else
            {
                UnityEngine.Debug.Log("GAME OVER");
                if(UnityEngine.PlayerPrefs.HasKey("Best"))
                {
                    if(UnityEngine.PlayerPrefs.GetInt("Best")<DalverelGUI.level)
                    {
                        UnityEngine.PlayerPrefs.SetInt("Best", DalverelGUI.level);
                    }
                }
                else
                {
                    UnityEngine.PlayerPrefs.SetInt("Best", DalverelGUI.level);
                }
                UnityEngine.PlayerPrefs.Save();
                state = State.GameOver;
            }
        }
    }

}
