/*
 * Draws every screen of the game's immediate-mode GUI each frame and turns button presses into
 * calls on the game model, audio handler, dialog box and tutorial. Start loads the saved best
 * score, picks Turkish or English strings from the system language, scales fonts from
 * DalverelGameModel.tileHeight and tints background textures, and OnGUI relies on the strings and
 * styles it sets. OnGUI then shows one screen chosen from shared static flags: nothing while a
 * dialog box is active, otherwise the game-over menu, the in-game top bar or tutorial skip button,
 * or the pause menu. The static level, best and menu flags are public, so other code can switch
 * screens by setting them.
 */
using System;
using UnityEngine;

// -----------------------------------------------------------------------
// GUI class that is responsible for handling user interactions and
// dispatching them to other classes
// -----------------------------------------------------------------------

public class DalverelGUI : MonoBehaviour
{
	// GUI components
	public GUIStyle styleTop;
	public GUIStyle styleScoreLabel;
	public GUIStyle styleMenuLabel;
	public GUIStyle styleSoundLabel;
	public GUIStyle styleAppStore;
	public GUIStyle stylePlayStore;
	/// <summary>
	/// Start expects styleScoreLabelBack, styleMenuLabelBack, styleMainMenuButtons,
	/// styleGameOverScoreLabelBack and styleGameOverMenuButtons to have a normal background texture
	/// whose pixels can be read, because ApplyColorToStyle reads and rewrites those pixels.
	/// </summary>
	public GUIStyle styleScoreLabelBack;
	public GUIStyle styleMenuLabelBack;
	public GUIStyle styleMainMenuBack;
	public GUIStyle styleMainMenuButtons;
	public GUIStyle styleTutorialSkipButton;
	public GUIStyle styleGameOverMenuBack;
	public GUIStyle styleGameOverScoreLabelBack;
	public GUIStyle styleGameOverMenuButtons;
	public GUIStyle styleGameOverShare;
	public GUIStyle styleGameOverShareTwitter;

	/// <summary>
	/// These two textures are swapped into styleSoundLabel's background when the sound button
	/// toggles.
	/// </summary>
	public Texture2D soundOn;
	public Texture2D soundOff;

	/// <summary>
	/// Shown both as the current level in the top bar and as the score on the game-over screen; it
	/// goes back to 1 after NEW GAME or TUTORIAL on the game-over menu.
	/// </summary>
	public static int level = 1;
	/// <summary>
	/// OnGUI checks isGameOverMenuOn before isMenuOn, so the game-over menu wins when both are set.
	/// </summary>
	public static bool isMenuOn = false;
	public static bool isGameOverMenuOn = false;
	/// <summary>
	/// Read from the PlayerPrefs key "Best" in Start and again after leaving the game-over menu;
	/// this class never writes that key.
	/// </summary>
	public static int best = 0;

	// Strings to be localized
	private string NEW_GAME;
	private string CONTINUE;
	private string TUTORIAL;
	private string LEVEL;
	private string BEST;
	private string SHARE;
	/// <summary>
	/// Unlike the other strings, this one is not set in Start but is built when the share button is
	/// pressed.
	/// </summary>
	private string SHARE_TEXT;
	private string YOU_SCORED;
	
	// For sinlgeton purposes.
	public static DalverelGUI Instance { get; private set; }

	// Current GUIStyle used for tech test purposes.
	private GUIStyle currentStyle = null;	

	// Use this for the gui initialization.
	void Start ()
	{	
		// Query PlayerPrefs for player high score
		if (PlayerPrefs.HasKey ("Best")) {
			// Without the key, best keeps its current static value, which is 0 on first load.
			best = PlayerPrefs.GetInt ("Best");
		}

		// Every language other than Turkish gets the English texts.
		if (Application.systemLanguage == SystemLanguage.Turkish) { // Turkish
			// Texts
			NEW_GAME = "YENI OYUN";
			CONTINUE = "DEVAM ET";
			TUTORIAL = "NASIL OYNANIR";
			LEVEL = "Seviye";
			BEST = "En iyi";
			SHARE = "Paylas";
			YOU_SCORED = "SKORUNUZ:";
		} else {
			// Texts
			NEW_GAME = "NEW GAME";
			CONTINUE = "CONTINUE";
			TUTORIAL = "TUTORIAL";
			LEVEL = "Level";
			BEST = "Best";
			SHARE = "Share";
			YOU_SCORED = "YOU SCORED:";
		}

		// Styles
		styleScoreLabel.fontSize = (int) (DalverelGameModel.tileHeight / 5);
		// Fonts are fractions of the tile height truncated to int. With tileHeight 100 this gives
		// 20 for the score and menu labels, 28 for the title, 35 for the menu buttons, 31 for the
		// skip button and 40 for the share label.
		styleMenuLabel.fontSize = (int) (DalverelGameModel.tileHeight / 5);
		styleTop.fontSize = (int) (DalverelGameModel.tileHeight / 3.5f);
		styleMainMenuButtons.fontSize = (int) (DalverelGameModel.tileHeight / 2.8f);
		styleMainMenuButtons.normal.textColor = DalverelColors.colorTileBackgroundForLevel (0);
		styleTutorialSkipButton.fontSize = (int) (DalverelGameModel.tileHeight / 3.2f);
		Color skipButtonTextColor = DalverelColors.colorTileBackgroundForLevel (0);
		// An alpha of 0.4 makes the skip text translucent.
		skipButtonTextColor.a = 0.4f;
		styleTutorialSkipButton.normal.textColor = skipButtonTextColor;
		styleGameOverScoreLabelBack.fontSize = (int) (DalverelGameModel.tileHeight / 2.8f);
		styleGameOverMenuButtons.fontSize = (int) (DalverelGameModel.tileHeight / 2.8f);
		styleGameOverMenuButtons.normal.textColor = DalverelColors.colorTileBackgroundForLevel (0);
		styleGameOverShare.fontSize = (int) (DalverelGameModel.tileHeight / 2.5f);

		// MakeTex produces a tiny texture of one solid color that serves as a flat fill. The top
		// bar uses alpha 0.85, while the two full-screen menu backs use alpha 1.
		styleTop.normal.background = MakeTex (2, 2, new Color (0.73333335f, 0.6784314f, 0.627451f, 0.85f));
		styleTop.normal.textColor = DalverelColors.colorDoorForLevel (3);
		styleMenuLabel.normal.textColor = DalverelColors.colorTileBackgroundForLevel (0);
		styleGameOverMenuButtons.normal.textColor = DalverelColors.colorTileBackgroundForLevel (0);
		styleGameOverShare.normal.textColor = DalverelColors.colorDoorForLevel (5);
		styleMainMenuBack.normal.background = MakeTex (2, 2, new Color (0.73333335f, 0.6784314f, 0.627451f, 1));
		styleGameOverMenuBack.normal.background = MakeTex (2, 2, new Color (0.73333335f, 0.6784314f, 0.627451f, 1));

		// Change color of some elements
		ApplyColorToStyle (DalverelColors.colorLockBackgroundForLevel (1), styleScoreLabelBack, 0.7f);
		// Each call rewrites the style's background texture in place, so styles that share one
		// texture end up with the color of the last call.
		ApplyColorToStyle (DalverelColors.colorDoorForLevel (5), styleMenuLabelBack, 0.7f);
		ApplyColorToStyle (DalverelColors.colorDoorForLevel (5), styleMainMenuButtons, 0.7f);
		ApplyColorToStyle (DalverelColors.colorTileBackgroundForLevel (0), styleGameOverScoreLabelBack, 0.7f);
		ApplyColorToStyle (DalverelColors.colorDoorForLevel (5), styleGameOverMenuButtons, 0.7f);
	}

	// Making GUI
	void OnGUI ()
	{
		// Show all GUI items
		if (!DalverelDialogBox.Instance.isActive) {
			// The game-over menu is tested first, so it hides both the top bar and the pause menu.
			if (isGameOverMenuOn) {
				// Game over menu
				// Back
				GUI.Box (new Rect (0, 0, Camera.main.pixelWidth, Camera.main.pixelHeight), string.Empty, styleGameOverMenuBack);
				// Score label
				GUI.Label (new Rect (Camera.main.pixelWidth / 6f, Camera.main.pixelHeight * 0.0875f, Camera.main.pixelWidth / 1.5f, Camera.main.pixelHeight / 5f), YOU_SCORED + "\n" + level, styleGameOverScoreLabelBack);
				// NEW_GAME
				if (GUI.Button (new Rect (Camera.main.pixelWidth / 6f, Camera.main.pixelHeight * 0.375f, Camera.main.pixelWidth / 1.5f, Camera.main.pixelHeight / 8f), NEW_GAME, styleGameOverMenuButtons)) { // NEW_GAME
					// source4 is played as the click sound on most buttons here.
					DalverelAudioHandler.Instance.source4.Play ();
					// After the board restarts, the level shown goes back to 1, and best is
					// re-read so that any high score stored under "Best" during the game appears.
					DalverelGameModel.Instance.restartLevel ();
					level = 1;
					// Query PlayerPrefs for player high score
					if (PlayerPrefs.HasKey ("Best")) {
						best = PlayerPrefs.GetInt ("Best");
					}
					// Clear the splash screen when entering the level from main menu.
					UnityEngine.Object.Destroy (DalverelGameModel.Instance.splash);
					isMenuOn = false;
					isGameOverMenuOn = false;
				}
				// TUTORIAL
				if (GUI.Button (new Rect (Camera.main.pixelWidth / 6f, Camera.main.pixelHeight * 0.5625f, Camera.main.pixelWidth / 1.5f, Camera.main.pixelHeight / 8f), TUTORIAL, styleGameOverMenuButtons)) { // TUTORIAL
					DalverelAudioHandler.Instance.source4.Play ();
					isMenuOn = false;
					// Unlike TUTORIAL on the pause menu, this button starts the tutorial directly
					// rather than going through the dialog box.
					DalverelGameModel.Instance.startTutorial ();
					level = 1;
					// Query PlayerPrefs for player high score
					if (PlayerPrefs.HasKey ("Best")) {
						best = PlayerPrefs.GetInt ("Best");
					}
					// Clear the splash screen when entering the level from main menu.
					UnityEngine.Object.Destroy (DalverelGameModel.Instance.splash);
					isMenuOn = false;
					isGameOverMenuOn = false;
				}
				// Share label
				GUI.Label (new Rect (Camera.main.pixelWidth / 5f, Camera.main.pixelHeight * 0.75f, Camera.main.pixelWidth / 3f, DalverelGameModel.tileHeight), SHARE, styleGameOverShare);
				// Twitter button
				if (GUI.Button (new Rect (Camera.main.pixelWidth / 1.5f, Camera.main.pixelHeight * 0.75f, DalverelGameModel.tileHeight, DalverelGameModel.tileHeight), string.Empty, styleGameOverShareTwitter)) {
					DalverelAudioHandler.Instance.source4.Play ();
					if (Application.systemLanguage == SystemLanguage.Turkish) {
						// The text is built at press time, so it carries the level that was
						// reached.
						SHARE_TEXT = "2048 Saga'da " + level + ". bölüme ulaştım!";
					} else {
						SHARE_TEXT = "I have just reached level " + level + " on 2048 Saga!";
					}
					// url and related are empty, so the query still carries empty url= and
					// related= parameters.
					ShareTwitter (SHARE_TEXT, string.Empty, string.Empty, "en");
				}
			} else {
				if (!isMenuOn) {
					if (!DalverelGameModel.isInTutorial) {
						// GUI labels
						GUI.Box (new Rect (0, 0, Camera.main.pixelWidth, DalverelGameModel.tileHeight), "2048 \nSAGA", styleTop);
						// The top bar is laid out in tile units, and each square box is tileHeight
						// - 2*tileGap wide. With tileHeight 100 and tileGap 10, the level and best
						// boxes are 80 pixels wide at x 10 and x 100.
						GUI.Box (new Rect (DalverelGameModel.tileGap, DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap), string.Empty, styleScoreLabelBack);
						GUI.Box (new Rect (1 * DalverelGameModel.tileHeight, DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap), string.Empty, styleScoreLabelBack);

						// The right-hand boxes mirror the left. With pixelWidth 1000, tileHeight
						// 100 and tileGap 10, the sound box starts at 1000-200+20=820 and the menu
						// box at 1000-100+10=910, so the menu box ends at 990.
						GUI.Box (new Rect (Camera.main.pixelWidth - DalverelGameModel.tileHeight * 2 + 2 * DalverelGameModel.tileGap, DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap), string.Empty, styleMenuLabelBack);
						GUI.Box (new Rect (Camera.main.pixelWidth - DalverelGameModel.tileHeight + DalverelGameModel.tileGap, DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap), string.Empty, styleMenuLabelBack);
					
						GUI.Label (new Rect (DalverelGameModel.tileGap, DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap), LEVEL + "\n" + level, styleScoreLabel);
						GUI.Label (new Rect (1 * DalverelGameModel.tileHeight, DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap), BEST + "\n" + best, styleScoreLabel);
					
						// With the same numbers, this button spans x 230 to 450, and the one after
						// it spans 520 to 740, both 220 wide.
						if (GUI.Button (new Rect (2 * DalverelGameModel.tileHeight + 3 * DalverelGameModel.tileGap, DalverelGameModel.tileGap, 2 * DalverelGameModel.tileHeight + 2 * DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap), string.Empty, styleAppStore)) { // App store button
							// ExternalEval runs the string as script in the web page that hosts
							// the build.
							Application.ExternalEval ("window.open('https://itunes.apple.com/EN/app/id000000000','_blank')");
						}
										
						if (GUI.Button (new Rect (Camera.main.pixelWidth - DalverelGameModel.tileHeight * 5 + 2 * DalverelGameModel.tileGap, DalverelGameModel.tileGap, 2 * DalverelGameModel.tileHeight + 2 * DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap), string.Empty, stylePlayStore)) { // Google play button
							Application.ExternalEval ("window.open('https://play.google.com/store/apps/details?id=com.example.saga2048&referrer=utm_source%3Dnewgrounds','_blank')");
						}
					
						if (GUI.Button (new Rect (Camera.main.pixelWidth - DalverelGameModel.tileHeight * 2 + 2 * DalverelGameModel.tileGap, DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap), string.Empty, styleSoundLabel)) { // Sound button
							// The icon is set to the new state. The click sound plays only after
							// sound is turned back on, so turning it off is silent.
							if (DalverelAudioHandler.isSoundOn) {
								styleSoundLabel.normal.background = soundOff;
								DalverelAudioHandler.Instance.toggleAudio (false);
							} else {
								styleSoundLabel.normal.background = soundOn;
								DalverelAudioHandler.Instance.toggleAudio (true);
								DalverelAudioHandler.Instance.source4.Play ();
							}
						}
					
						if (GUI.Button (new Rect (Camera.main.pixelWidth - DalverelGameModel.tileHeight + DalverelGameModel.tileGap, DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap, DalverelGameModel.tileHeight - 2 * DalverelGameModel.tileGap), "MENU", styleMenuLabel)) { // Menu button
							DalverelAudioHandler.Instance.source4.Play ();
							isMenuOn = true;
							isGameOverMenuOn = false;
						}
					} else {
						if (DalverelGameModel.isInTutorial) {
							if (GUI.Button (new Rect (Camera.main.pixelWidth - DalverelGameModel.tileHeight * 2, 0, DalverelGameModel.tileHeight * 2, DalverelGameModel.tileHeight), "Skip", styleTutorialSkipButton)) {
								// The skip button ends the tutorial without playing a click sound.
								DalverelTutorial.Instance.endTutorial ();
							}
						}
					}
				} else { // Menu Screen
					// This is set on every frame the menu is drawn, so the model sees MenuOpen
					// while the menu is up. Only CONTINUE sets it back to WaitingForInput;
					// TUTORIAL and NEW_GAME leave it for the dialog flow.
					DalverelGameModel.state = DalverelGameModel.State.MenuOpen;

					// Back
					GUI.Box (new Rect (0, 0, Camera.main.pixelWidth, Camera.main.pixelHeight), string.Empty, styleMainMenuBack);

					// CONTINUE
					if (GUI.Button (new Rect (Camera.main.pixelWidth / 6f, Camera.main.pixelHeight / 2f - (Camera.main.pixelHeight / 8f + Camera.main.pixelHeight / 16f), Camera.main.pixelWidth / 1.5f, Camera.main.pixelHeight / 8f), CONTINUE, styleMainMenuButtons)) { // CONTINUE
						DalverelAudioHandler.Instance.source4.Play ();
						isMenuOn = false;
						isGameOverMenuOn = false;
						DalverelGameModel.state = DalverelGameModel.State.WaitingForInput;
					}
					// TUTORIAL
					if (GUI.Button (new Rect (Camera.main.pixelWidth / 6f, Camera.main.pixelHeight / 2f - Camera.main.pixelHeight / 16f, Camera.main.pixelWidth / 1.5f, Camera.main.pixelHeight / 8f), TUTORIAL, styleMainMenuButtons)) { // TUTORIAL
						DalverelAudioHandler.Instance.source4.Play ();
						isMenuOn = false;
						isGameOverMenuOn = false;
						// The chosen action is handed to the dialog box, and OnGUI draws nothing
						// while that box is active.
						DalverelDialogBox.Instance.setDialog (DalverelDialogBox.Action.Tutorial);
					}
					// NEW_GAME
					if (GUI.Button (new Rect (Camera.main.pixelWidth / 6f, Camera.main.pixelHeight / 2f + (Camera.main.pixelHeight / 8f - Camera.main.pixelHeight / 16f), Camera.main.pixelWidth / 1.5f, Camera.main.pixelHeight / 8f), NEW_GAME, styleMainMenuButtons)) { // NEW_GAME
						DalverelAudioHandler.Instance.source4.Play ();
						isMenuOn = false;
						isGameOverMenuOn = false;
						DalverelDialogBox.Instance.setDialog (DalverelDialogBox.Action.NewGame);
					}
				}
			}
		}
	}
	
	// MakeTex function is used to create a texture from a color.
	private Texture2D MakeTex (int width, int height, Color col)
	{
		// Fills width*height pixels with one color; Apply uploads the pixels so the GPU copy
		// matches what SetPixels wrote.
		var pix = new Color[width * height];
		for (var i = 0; i < pix.Length; i++)
			pix [i] = col;
		var result = new Texture2D (width, height);
		result.SetPixels (pix);
		result.Apply ();
		return result;
	}

	/// <summary>
	/// Replaces the RGB of every pixel in the style's background texture with color and restores
	/// each pixel's own alpha. For example, a pixel (1, 1, 1, 0.5) tinted red becomes (1, 0, 0,
	/// 0.5), so a shaped image keeps its outline. The texture asset itself is changed, not a copy.
	/// </summary>
	private void ApplyColorToStyle (Color color, GUIStyle style, float alpha)
	{
		color.a = alpha;
		Color[] colors = style.normal.background.GetPixels ();

		for (int i = 0; i < colors.Length; i++) {
			float prevAlpha = colors [i].a;
			colors [i] = color;
			colors [i].a = prevAlpha;
		}

		style.normal.background.SetPixels (colors);
		style.normal.background.Apply ();
	}

	#region Social Media Functions
	public static void ShareTwitter (string text, string url, string related, string lang = "en")
	{
		Application.OpenURL ("http://twitter.com/intent/tweet?text=" + 
			WWW.EscapeURL (text) + 
			"&url=" + WWW.EscapeURL (url) + 
			"&related=" + WWW.EscapeURL (related) + 
			"&lang=" + WWW.EscapeURL (lang)
		);
	}

	const string Address = "http://twitter.com/intent/tweet";
	#endregion
}
