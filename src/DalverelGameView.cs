/*
 * Animates the board one step per FixedUpdate, using public static flags that other code sets and
 * this class clears as each phase ends. moveTileToTargets starts a tile slide. When every tile
 * arrives, the model is marked DoneAnimating, or, if the model reports its wall open, tiles are
 * redrawn and a scale pop begins. moveWallToSide starts a wall fade; its end destroys the first
 * wall and calls moveTilesUp, whose end calls moveEverythingDown, which slides everything down and
 * marks DoneAnimating. Fading and popping run beside these phases, and the game-over splash
 * advances only when no movement flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class DalverelGameView : MonoBehaviour
{
		// Static singleton property
		public static DalverelGameView Instance { get; private set; }
		
		/// <summary>
		/// Set by moveTileToTargets; each FixedUpdate pass clears it and sets it again while any
		/// tile's fracJourney is still below 1.
		/// </summary>
		public static bool isMoving = false;
		/// <summary>
		/// When true, FixedUpdate fades the cells gridGame[0..3, 0]; it is set outside this class
		/// and cleared here once a sprite reaches zero alpha.
		/// </summary>
		public static bool isFading = false;
		/// <summary>
		/// Popping grows tiles flagged popOnFirstDraw up to targetScale; isPoppingReversed then
		/// shrinks them back to baseScale before both flags clear.
		/// </summary>
		public static bool isPopping = false;
		public static bool isPoppingReversed = false;
		public static Vector3 baseScale;
		public static Vector3 targetScale;
		/// <summary>
		/// Phase flags of the wall sequence, checked in the order wall fade, tiles up, everything
		/// down, and only when isMoving is false.
		/// </summary>
		public static bool isWallTriggered = false;
		public static bool isTilesMovingUp = false;
		public static bool isEverythingMovingDown = false;
		/// <summary>
		/// Seconds accumulated after the game-over splash text becomes fully opaque; reset to zero
		/// when the menu is shown.
		/// </summary>
		private float gameOverSplashTime;
		
		// Speed in units per sec.
	    public float speed;
		/// <summary>
		/// Time.time recorded by moveTileToTargets; the slide measures elapsed travel from it.
		/// </summary>
		private static float startTime;
		
		/// <summary>
		/// Keeps a single instance across scene loads: a later duplicate destroys its own
		/// GameObject and returns before touching the shared statics.
		/// </summary>
		void Awake()
		{
				// First we check if there are any other instances conflicting
				if(Instance != null && Instance != this)
				{
						// If that is the case, we destroy other instances
						Destroy(gameObject);
						return;
				}
			
				// Here we save our singleton instance
				Instance = this;
				
				// Static flags outlive instances, so the surviving instance resets them to the
				// idle state here.
				isMoving = false;
				isFading = false;
				isPopping = false;
				isPoppingReversed = false;
				baseScale = new Vector3(0.22f, 0.22f, 0f);
				// With the base of 0.22 this gives 0.29 on x and y, keeping z at 0; pop steps of
				// 0.015 pass it in five steps, from 0.22 to 0.295.
				targetScale = new Vector3(baseScale.x + 0.07f, baseScale.y + 0.07f, baseScale.z);
				Debug.Log("baseScale: "+baseScale);
				Debug.Log("targetScale: "+targetScale);
				isWallTriggered = false;
				isTilesMovingUp = false;
				isEverythingMovingDown = false;
				// Overrides any speed assigned in the Inspector with 10 units per second.
				speed = 10f;
		
				// Furthermore, we make sure that we don't destroy between scenes
				DontDestroyOnLoad(gameObject);
		}
		
		void Start()
		{

		}
		
		/// <summary>
		/// Runs each fixed step; fading and popping are checked independently, then at most one of
		/// slide, wall fade, tiles up, everything down or game-over splash advances, in that
		/// priority.
		/// </summary>
		void FixedUpdate()
		{
				Debug.Log("DalverelGameViewUpdated");
				if (isFading) {
						// Indexes 0 to 3 directly, so gridGame must have at least four cells on
						// its first dimension.
						for (int i = 0; i < 4; i++) {
								if (DalverelGameModel.Instance.gridGame [i, 0].gameObject != null) {
										// Only cells whose object is above y -0.9 and still marked
										// shouldFade lose alpha, 0.05 per step on both the text
										// and the sprite.
										if (DalverelGameModel.Instance.gridGame [i, 0].gameObject.transform.position.y > -0.9f 
												&& 
												DalverelGameModel.Instance.gridGame [i, 0].shouldFade) {
												Color c = DalverelGameModel.Instance.gridGame [i, 0].gameObject.GetComponentInChildren<TextMesh> ().color;
												c.a -= 0.05f;
                        Color sc = DalverelGameModel.Instance.gridGame[i, 0].gameObject.GetComponent<SpriteRenderer>().color;
                        sc.a -= 0.05f;
                        // From full alpha this takes about 20 steps; the first sprite to hit zero
                        // clamps both alphas, stops fading and clears shouldFade on all four
                        // cells, so cells later in the same loop keep their current alpha.
                        if (sc.a <= 0f)
                        {
                            sc.a = 0f;
                            c.a = 0f;
                            isFading = false;
                            for (int j = 0; j < 4; j++)
                            {
                                DalverelGameModel.Instance.gridGame[j, 0].shouldFade = false;
                            }
                        }
												DalverelGameModel.Instance.gridGame [i, 0].gameObject.GetComponentInChildren<TextMesh> ().color = c;
												DalverelGameModel.Instance.gridGame [i, 0].gameObject.GetComponent<SpriteRenderer> ().color = sc;
										}
								}
						}
				}

				if (isPopping)
				{
						// The shrinking half of the pop: each flagged tile still above baseScale.x
						// loses 0.015 per step on x and y.
						if (isPoppingReversed)
						{
								for (int i = 0; i < 4; i++)
								{
										for (int j = 0; j < 4; j++)
										{
												if (DalverelGameModel.Instance.gridGame[i, j].gameObject != null && DalverelGameModel.Instance.gridGame[i, j].popOnFirstDraw)
												{
														if (DalverelGameModel.Instance.gridGame[i, j].gameObject.transform.localScale.x > baseScale.x)
														{
																DalverelGameModel.Instance.gridGame[i, j].gameObject.transform.localScale -= new Vector3(0.015f, 0.015f, 0f);
														}
														else
														{
																// As soon as any flagged tile is at or below
																// baseScale, every flagged tile is snapped to
																// baseScale exactly and both pop flags clear, ending
																// the pop in this pass.
																for (int k = 0; k < 4; k++)
																{
																		for (int l = 0; l < 4; l++)
																		{
																				if (DalverelGameModel.Instance.gridGame[k, l].gameObject != null && DalverelGameModel.Instance.gridGame[k, l].popOnFirstDraw)
																				{
																						DalverelGameModel.Instance.gridGame[k, l].gameObject.transform.localScale = baseScale;
																				}
																		}
																}
																isPopping = false;
																isPoppingReversed = false;
														}
												}
										}
								}
						}
						else
						{
								// The growing half: flagged tiles below targetScale.x gain 0.015
								// per step on x and y.
								for (int i = 0; i < 4; i++)
								{
										for (int j = 0; j < 4; j++)
										{
												if (DalverelGameModel.Instance.gridGame[i, j].gameObject != null && DalverelGameModel.Instance.gridGame[i, j].popOnFirstDraw)
												{
														if (DalverelGameModel.Instance.gridGame[i, j].gameObject.transform.localScale.x < targetScale.x)
														{
																Debug.Log("localScale: " + DalverelGameModel.Instance.gridGame[i, j].gameObject.transform.localScale);
																DalverelGameModel.Instance.gridGame[i, j].gameObject.transform.localScale += new Vector3(0.015f, 0.015f, 0f);
														}
														else
														{
																// Reversal starts when any single flagged tile
																// reaches targetScale; tiles still below it keep
																// growing for the rest of this pass.
																isPoppingReversed = true;
														}
												}
										}
								}
						}
				}
		
				if (isMoving) {
						// Cleared first so the pass below can decide whether any tile still needs
						// to move.
						isMoving = false;
						DalverelTile [,] grid = DalverelGameModel.Instance.gridGame;
            int grid_x = grid.GetLength(0);
            int grid_y = grid.GetLength(1);
            for (int x = 0; x<grid_x; x++)
						{
                for (int y = 0; y<grid_y; y++)
								{
                    DalverelTile tile = grid[x, y];
                    // Only tiles with an object and a target transform move. distCovered grows as
                    // (Time.time - startTime) * speed, so a tile whose journeyLength is 2 reaches
                    // fracJourney 0.5 after 0.1 s at speed 10. Lerp starts from the current
                    // position each step, so tiles close in faster than linear and sit on the
                    // target once fracJourney reaches 1, since Lerp clamps its fraction.
                    if (tile.gameObject != null && tile.gameObject.transform != null && tile.targetTransform != null)
                    {
                        // Distance moved = time * speed.
                        tile.distCovered = (Time.time - startTime) * speed;
                        // Fraction of journey completed = current distance divided by total distance.
                        tile.fracJourney = tile.distCovered / tile.journeyLength;
                        // Set our position as a fraction of the distance between the markers.
                        tile.gameObject.transform.position = Vector3.Lerp(tile.gameObject.transform.position, tile.targetTransform.position, tile.fracJourney);

                        // Any tile short of its full journey keeps the slide running for another
                        // step.
                        if (tile.fracJourney < 1f)
                        {
                            isMoving = true;
                        }
                    }
								}
						}
						// When no tile is still travelling, a closed wall ends the move, while an
						// open wall makes the model redraw its tiles and starts a fresh pop from
						// the growing half.
						if (isMoving == false) {
								if(!DalverelGameModel.Instance.isWallOpen) {
										DalverelGameModel.state = DalverelGameModel.State.DoneAnimating;
								}
								else {
										DalverelGameModel.Instance.DrawGameTiles();
										isPopping = true;
										isPoppingReversed = false;
								}
						}
				}
				else if (isWallTriggered) {
						// The wall fade clears its flag and sets it again below only while the
						// wall object exists and its alpha stays above the threshold.
						isWallTriggered = false;
						// Requires walls to hold at least one element; the first one is the wall
						// being faded.
						DalverelMovableObject wall = (DalverelMovableObject)DalverelGameModel.Instance.walls[0];
						if(wall.gameObject!=null && wall.gameObject.transform!=null){
								Vector3 scale = wall.gameObject.transform.localScale;
								// Each step widens the wall by 0.012 and heightens it by 0.008
								// while its material alpha drops 0.04.
								scale.x += 0.012f;
              scale.y += 0.008f;
								wall.gameObject.transform.localScale = scale;
								Color c = wall.gameObject.renderer.material.color;
								c.a -= 0.04f;
								wall.gameObject.renderer.material.color = c;
								// Expects at least nine renderers among the wall and its children,
								// and fades the first nine by the same 0.04.
								for (int i = 0; i < 9; i++) {
										Color rc = wall.gameObject.GetComponentsInChildren<Renderer> ()[i].material.color;
										rc.a -= 0.04f;
										wall.gameObject.GetComponentsInChildren<Renderer> ()[i].material.color = rc;
								}
								// The threshold is target.x, which moveWallToSide set to the
								// wall's x plus 0.1; for a wall at x 0 starting fully opaque,
								// alpha 0.12 still continues and the 23rd step, at 0.08, ends the
								// fade.
								if (c.a > wall.target.x) {
										isWallTriggered = true;
								}
						}
						// Once the fade ends, the first wall is destroyed and removed from the
						// list, and the tiles start rising.
						if(isWallTriggered == false) {
								Destroy(((DalverelMovableObject)DalverelGameModel.Instance.walls[0]).gameObject);
								DalverelGameModel.Instance.walls.Remove(DalverelGameModel.Instance.walls[0]);
								moveTilesUp();
						}
				}
				else if (isTilesMovingUp)
        {
						// Moves every tile up 0.06 per step toward the target.y set by
						// moveTilesUp; a 0.7 rise takes 12 steps, the last one snapped back to
						// exactly target.y.
						isTilesMovingUp = false;
            DalverelTile[,] grid = DalverelGameModel.Instance.gridGame;
            int grid_x = grid.GetLength(0);
            int grid_y = grid.GetLength(1);
            for (int x = 0; x < grid_x; x++)
            {
                for (int y = 0; y < grid_y; y++)
                {
                    DalverelTile tile = grid[x, y];
                    if (tile.gameObject != null)
                    {
                        tile.gameObject.transform.position = new Vector3(
                            tile.gameObject.transform.position.x,
                            tile.gameObject.transform.position.y + 0.06f,
                            tile.gameObject.transform.position.z);
                        if (tile.gameObject.transform.position.y < tile.target.y)
                        {
                            isTilesMovingUp = true;
                        }
                        else
                        {
                            tile.gameObject.transform.position = new Vector3(
                                tile.gameObject.transform.position.x,
                                tile.target.y,
                                tile.gameObject.transform.position.z);
                        }
                    }
                }
            }
						// The descent begins only after every tile has reached its raised target.
						if(!isTilesMovingUp){
								moveEverythingDown();
						}
				}
				else if (isEverythingMovingDown)
				{
						// Walls, tiles, lock cells and back tiles all drop 0.06 per step and snap
						// to target.y; any object still above its target keeps the phase going.
						isEverythingMovingDown = false;
						foreach (DalverelMovableObject wall in DalverelGameModel.Instance.walls)
						{
								if(wall.gameObject!=null){
										wall.gameObject.transform.position = new Vector3(
												wall.gameObject.transform.position.x,
												wall.gameObject.transform.position.y-0.06f,
												wall.gameObject.transform.position.z);
										if(wall.gameObject.transform.position.y > wall.target.y){
												isEverythingMovingDown = true;
										}else{
												wall.gameObject.transform.position = new Vector3(
														wall.gameObject.transform.position.x,
														wall.target.y,
														wall.gameObject.transform.position.z);
										}
								}
						}
						DalverelTile[,] grid = DalverelGameModel.Instance.gridGame;
            int grid_x = grid.GetLength(0);
            int grid_y = grid.GetLength(1);
						for (int x = 0; x<grid_x; x++)
						{
                for (int y = 0; y<grid_y; y++)
								{
                    DalverelTile tile = grid[x, y];
										if(tile.gameObject!=null){
												tile.gameObject.transform.position = new Vector3(
														tile.gameObject.transform.position.x,
														tile.gameObject.transform.position.y-0.06f,
														tile.gameObject.transform.position.z);
												if(tile.gameObject.transform.position.y > tile.target.y){
														isEverythingMovingDown = true;
												}else{
														tile.gameObject.transform.position = new Vector3(
																tile.gameObject.transform.position.x,
																tile.target.y,
																tile.gameObject.transform.position.z);
												}
										}
								}
						}

            DalverelMovableObject[,] gridLocks = DalverelGameModel.Instance.gridLocks;
            int gridLocks_x = gridLocks.GetLength(0);
            int gridLocks_y = gridLocks.GetLength(1);
            for (int x = 0; x < gridLocks_x; x++)
            {
                for (int y = 0; y < gridLocks_y; y++)
                {
                    DalverelMovableObject lockTile = gridLocks[x, y];
                    if (lockTile.gameObject != null)
                    {
                        lockTile.gameObject.transform.position = new Vector3(
                                lockTile.gameObject.transform.position.x,
                                lockTile.gameObject.transform.position.y-0.06f,
                                lockTile.gameObject.transform.position.z);
                        if (lockTile.gameObject.transform.position.y > lockTile.target.y)
                        {
                            isEverythingMovingDown = true;
                        }
                        else
                        {
                            lockTile.gameObject.transform.position = new Vector3(
                                lockTile.gameObject.transform.position.x,
                                lockTile.target.y,
                                lockTile.gameObject.transform.position.z);
                        }
                    }
                }
            }

            // Counts every back tile, including those without an object, so the fading ones are
            // chosen by list position.
            int i = 0;
            foreach (DalverelMovableObject backTile in DalverelGameModel.Instance.backTiles)
            {
                if (backTile.gameObject != null)
                {
                    backTile.gameObject.transform.position = new Vector3(
                            backTile.gameObject.transform.position.x,
                            backTile.gameObject.transform.position.y-0.06f,
                            backTile.gameObject.transform.position.z);
                    // Back tiles at positions 0, 5, 10 and so on also lose 0.08 alpha per step,
                    // about 0.96 over a 12-step descent.
                    if (i % 5 == 0)
                    {
                        Color c = backTile.gameObject.GetComponent<SpriteRenderer>().color;
                        c.a -= 0.08f;
                        backTile.gameObject.GetComponent<SpriteRenderer>().color = c;
                    }
                    if (backTile.gameObject.transform.position.y > backTile.target.y)
                    {
                        isEverythingMovingDown = true;
                    }
                    else
                    {
                        backTile.gameObject.transform.position = new Vector3(
                            backTile.gameObject.transform.position.x,
                            backTile.target.y,
                            backTile.gameObject.transform.position.z);
                    }
                }
                i += 1;
            }

            // Once everything has landed, each back tile jumps back up 0.7 with full alpha, so
            // back tiles end where they began; then pop-ups are cleared and the model is marked
            // DoneAnimating.
            if (!isEverythingMovingDown)
            {
                foreach (DalverelMovableObject backTile in DalverelGameModel.Instance.backTiles)
                {
                    if (backTile.gameObject != null)
                    {
                        backTile.target = backTile.gameObject.transform.position;
                        backTile.target.y += 0.7f;
                        backTile.gameObject.transform.position = backTile.target;
                        Color c = backTile.gameObject.GetComponent<SpriteRenderer>().color;
                        c.a = 1f;
                        backTile.gameObject.GetComponent<SpriteRenderer>().color = c;
                    }
                }
                DalverelGameModel.Instance.clearPopUps();
                DalverelGameModel.state = DalverelGameModel.State.DoneAnimating;
                Debug.Log("isMoving = false");
            }
        }
        else if (DalverelGameModel.state == DalverelGameModel.State.GameOver && DalverelGameModel.Instance.splash!=null)
        {
            // The splash sprite and text each gain 0.015 alpha per step, so from zero they are
            // opaque after about 67 steps; only the text's alpha decides when the splash counts as
            // fully shown.
            Color c = DalverelGameModel.Instance.splash.GetComponentInChildren<SpriteRenderer>().color;
            c.a += (0.010f * 1.5f);
            DalverelGameModel.Instance.splash.GetComponentInChildren<SpriteRenderer>().color = c;

            Color tc = DalverelGameModel.Instance.splash.GetComponentInChildren<TextMesh>().color;
            tc.a += (0.010f * 1.5f);
            DalverelGameModel.Instance.splash.GetComponentInChildren<TextMesh>().color = tc;
            if (tc.a >= 1f)
            {
                // After the text is opaque, Time.deltaTime, which inside FixedUpdate is the fixed
                // step length, accumulates until it passes 2 seconds; then the game-over menu flag
                // is set, the timer resets and the level is saved as Best when it beats the stored
                // value or none is stored yet.
                if (gameOverSplashTime > 2f)
                {
                    DalverelGUI.isGameOverMenuOn = true;
                    gameOverSplashTime = 0f;
                    if (PlayerPrefs.HasKey("Best"))
                    {
                        if (PlayerPrefs.GetInt("Best") < DalverelGUI.level)
                        {
                            PlayerPrefs.SetInt("Best", DalverelGUI.level);
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetInt("Best", DalverelGUI.level);
                    }
                    PlayerPrefs.Save();
                }
                else
                {
                    gameOverSplashTime += Time.deltaTime;
                }
            }
        }
	}
	
	/// <summary>
	/// Starts the wall fade: the first wall's target.x becomes its x position plus 0.1, which
	/// FixedUpdate reads as the alpha at which the fade stops. Requires at least one wall.
	/// </summary>
	public static void moveWallToSide ()
	{
		isWallTriggered = true;
		DalverelGameModel.state = DalverelGameModel.State.Animating;
		DalverelMovableObject wall = (DalverelMovableObject)DalverelGameModel.Instance.walls [0];
		if (wall.gameObject != null) {
			wall.target = wall.gameObject.transform.position;
			wall.target.x += 0.1f;
		}
	}

	/// <summary>
	/// Sets each tile's target 0.7 above its current position for the rising phase; tiles without
	/// an object keep their old target.
	/// </summary>
	public static void moveTilesUp ()
	{
		isTilesMovingUp = true;
		DalverelTile [,] grid = DalverelGameModel.Instance.gridGame;
        int grid_x = grid.GetLength(0);
        int grid_y = grid.GetLength(1);
        for (int x = 0; x < grid_x; x++)
        {
            for (int y = 0; y < grid_y; y++)
            {
                DalverelTile tile = grid[x, y];
				if (tile.gameObject != null) {
						tile.target = tile.gameObject.transform.position;
						tile.target.y += 0.7f;
				}
			}
		}
	}

	/// <summary>
	/// Gives every tile, wall, lock cell and back tile a target 0.7 below its current position and
	/// starts the descent; entries without a GameObject keep their old target and are skipped by
	/// the descent loop.
	/// </summary>
	public static void moveEverythingDown ()
	{
		isEverythingMovingDown = true;
        DalverelTile[,] grid = DalverelGameModel.Instance.gridGame;
        int grid_x = grid.GetLength(0);
        int grid_y = grid.GetLength(1);
        for (int x = 0; x < grid_x; x++)
        {
            for (int y = 0; y < grid_y; y++)
            {
                DalverelTile tile = grid[x, y];
				if (tile.gameObject != null) {
						tile.target = tile.gameObject.transform.position;
						tile.target.y -= 0.7f;
				}
			}
		}
		foreach (DalverelMovableObject wall in DalverelGameModel.Instance.walls) {
			if (wall.gameObject != null) {
				wall.target = wall.gameObject.transform.position;
				wall.target.y -= 0.7f;
			}
		}
		DalverelMovableObject [,] gridLocks = DalverelGameModel.Instance.gridLocks;
		int gridLocks_x = gridLocks.GetLength (0);
		int gridLocks_y = gridLocks.GetLength (1);
		for (int x = 0; x < gridLocks_x; x++) {
			for (int y = 0; y < gridLocks_y; y++) {
				DalverelMovableObject lockTile = gridLocks [x, y];
				if (lockTile.gameObject != null) {
						lockTile.target = lockTile.gameObject.transform.position;
						lockTile.target.y -= 0.7f;
				}
    		}
		}

		foreach (DalverelMovableObject backTile in DalverelGameModel.Instance.backTiles) {
			if (backTile.gameObject != null) {
				backTile.target = backTile.gameObject.transform.position;
				backTile.target.y -= 0.7f;
			}
		}
	}


	/// <summary>
	/// Starts a slide: plays the first audio source after 0.1 s, marks the model Animating and
	/// stores startTime. targetTransform must already be set on each moving tile, because
	/// journeyLength is measured here from the current position and FixedUpdate divides by it.
	/// </summary>
	public void moveTileToTargets ()
	{
        DalverelAudioHandler.Instance.source1.PlayDelayed(0.1f);
		isMoving = true;
		DalverelGameModel.state = DalverelGameModel.State.Animating;
		// Keep a note of the time the movement started.
		startTime = Time.time;
		DalverelTile [,] grid = DalverelGameModel.Instance.gridGame;
        int grid_x = grid.GetLength(0);
        int grid_y = grid.GetLength(1);
        for (int x = 0; x < grid_x; x++)
		{
            for (int y = 0; y < grid_y; y++)
			{
                DalverelTile tile = grid[x, y];
                if (tile.gameObject != null && tile.targetTransform != null)
                {
                    // Calculate the journey length.
                    tile.journeyLength = Vector3.Distance(tile.gameObject.transform.position, tile.targetTransform.position);
                }
			}
		}
	}
}
