/*
 * Shows a persistent confirmation box. setDialog picks an action and fills the question and button
 * labels in Turkish or English according to the system language; OnGUI then draws the box while
 * isActive is set. The positive button closes the box and runs the action through the game model
 * and GUI statics. The negative button closes it and returns the model to WaitingForInput.
 */
using UnityEngine;

public class DalverelDialogBox : MonoBehaviour {
	
	public enum Action {
		Quit,
		NewGame,
		Tutorial,
		Screenshot
	}
	
	public GUIStyle styleWindowBack;
	public GUIStyle styleWindowButtons;
	
	public bool isActive;
	public string text;
	public string aPositive;
	public string aNegative;
	public static bool answer;
	
	Texture2D texWhite;
	
	Action selectedAction;
	
	public static DalverelDialogBox Instance { get; private set; }
	
	/// <summary>
	/// An action outside the four known ones leaves the box closed. Calling this while the box is
	/// open replaces its text and action.
	/// </summary>
	public void setDialog(Action selAct) {
		isActive = true;
		selectedAction = selAct;
		
		switch (selectedAction) {
		case Action.Quit:
			if (Application.systemLanguage == SystemLanguage.Turkish) {
				text = "\nÇıkmak istediğinize\nemin misiniz?";
				aPositive = "Evet";
				aNegative = "Hayır";
			} else {
				text = "\nAre you sure\nyou want to quit?";
				aPositive = "Yes";
				aNegative = "No";
			}
			break;
		
		case Action.NewGame:
			if (Application.systemLanguage == SystemLanguage.Turkish) {
				text = "\nYeni oyuna başlamak\nistediğinize emin misiniz?";
				aPositive = "Evet";
				aNegative = "Hayır";
			} else {
				text = "\nDo you want to\n start a new game?";
				aPositive = "Yes";
				aNegative = "No";
			}			
			break;
		
		case Action.Screenshot:
			if (Application.systemLanguage == SystemLanguage.Turkish) {
				text = "\nEkran görüntüsü almak\nistiyor musunuz?";
				aPositive = "Evet";
				aNegative = "Hayır";
			} else {
				text = "\nDo you want to\n save screenshot?";
				aPositive = "Yes";
				aNegative = "No";
			}
			break;
			
		case Action.Tutorial:
			if (Application.systemLanguage == SystemLanguage.Turkish) {
				text = "\nŞuanki oyununuz sonlandırılacak\n devam edilsin mi?";
				aPositive = "Evet";
				aNegative = "Hayır";
			} else {
				text = "\nStarting tutorial will\nend your current game.";
				aPositive = "Continue";
				aNegative = "Cancel";
			}
			break;

		
		default:
			isActive = false;
			break;
		
		}
	}
	
	public void DisplayDialogBox(int x, int y){
		if (isActive) {
			// Size follows screen height only: at 1080 pixels tall, the panel is 540 by 270 and
			// each button is 216 by 81.
			float tabHeight = Camera.main.pixelHeight / 4f;
			int tabWidth = (int)(Camera.main.pixelHeight / 2f);
			
			// Drawing the full-screen box three times stacks its default background into a
			// stronger backdrop behind the panel.
			GUI.Box(new Rect(0, 0, Camera.main.pixelWidth, Camera.main.pixelHeight), string.Empty);
			GUI.Box(new Rect(0, 0, Camera.main.pixelWidth, Camera.main.pixelHeight), string.Empty);
			GUI.Box(new Rect(0, 0, Camera.main.pixelWidth, Camera.main.pixelHeight), string.Empty);
			
			GUI.Box(new Rect(x, y, tabWidth, (int)tabHeight), text, styleWindowBack);
			// Buttons sit a seventh of the screen height below the panel top. At 1080 pixels, they
			// start at x+27 and x+297 with y+154.
			if(GUI.Button(new Rect(x + (int)(tabHeight * 0.1f), y + (int)(Camera.main.pixelHeight / 7f), (int)(tabHeight * 0.8f), (int)(tabHeight * 0.3f)), aPositive, styleWindowButtons)){
				isActive = false;
				
				switch (selectedAction) {
				case Action.Quit :
					Application.Quit();
					break;
				case Action.NewGame :
					DalverelGameModel.Instance.restartLevel();
					DalverelGUI.level = 1;
					// If no best score was ever saved, DalverelGUI.best keeps its current value.
					if (PlayerPrefs.HasKey("Best")) {
						DalverelGUI.best = PlayerPrefs.GetInt("Best");
					}
					
					// A new game also destroys the model's splash object and clears both menu
					// flags.
					Destroy(DalverelGameModel.Instance.splash);
					DalverelGUI.isMenuOn = false;
					DalverelGUI.isGameOverMenuOn = false;
					break;
				case Action.Screenshot :
					// Confirming a screenshot only closes the box.
					break;
				case Action.Tutorial :
					DalverelGameModel.Instance.startTutorial();
					DalverelGUI.level = 1;
					if (PlayerPrefs.HasKey("Best")) {
						DalverelGUI.best = PlayerPrefs.GetInt("Best");
					}
					break;
				default:
					break;
				}
					
			}
			if(GUI.Button(new Rect(x + (int)(tabHeight * 1.1f), y + (int)(Camera.main.pixelHeight / 7f), (int)(tabHeight * 0.8f), (int)(tabHeight * 0.3f)), aNegative, styleWindowButtons)){
				isActive = false;
				DalverelGameModel.state = DalverelGameModel.State.WaitingForInput;
			}
							
		}
	}
	
	void OnGUI () {
		// x subtracts a quarter of the height, which is half the panel width, while y subtracts a
		// quarter of the width. On a 1920 by 1080 screen this gives x=690, y=60.
		DisplayDialogBox((int)(Camera.main.pixelWidth/2f - Camera.main.pixelHeight/4f), (int)(Camera.main.pixelHeight/2f - Camera.main.pixelWidth/4f));
	}
	
	void Awake()
	{
        if (Instance != null && Instance != this) {
            Destroy (gameObject);
            return;
        }
		
        Instance = this;
		DontDestroyOnLoad(gameObject);
		isActive = false;
	}
	
	// Use this for initialization
	void Start () {		
		// The window back gets a 2x2 single-color texture, and font sizes scale with the model's
		// tile height.
		styleWindowBack.normal.background = MakeTex( 2, 2, new Color (0.7333333f, 0.6784314f, 0.6274510f, 1f) );
		styleWindowBack.fontSize = (int)(DalverelGameModel.tileHeight / 3.8f); 
		
		styleWindowButtons.fontSize = (int)(DalverelGameModel.tileHeight / 2.8f);
		// Needs the button style to already have a readable background texture. It is recolored to
		// the level 5 door color with each pixel's alpha kept, and the text takes the level 0 tile
		// color.
		ApplyColorToStyle( DalverelColors.colorDoorForLevel (5), styleWindowButtons, 1.0f );
		styleWindowButtons.normal.textColor = DalverelColors.colorTileBackgroundForLevel(0);
	}
	
	private Texture2D MakeTex( int width, int height, Color col )
	{
	    Color[] pix = new Color[width * height];
	
	    for(int i = 0; i < pix.Length; ++i)
	    {
	        pix[i] = col;
	    }
	    Texture2D result = new Texture2D( width, height );
	    result.SetPixels( pix );
	    result.Apply();
	
	    return result;
	}
	
	/// <summary>
	/// Edits the style's texture in place; Apply pushes the changed pixels so the next draw shows
	/// them.
	/// </summary>
	void ApplyColorToStyle( Color color, GUIStyle style, float alpha ) {
		color.a = alpha;
		Color[] colors = style.normal.background.GetPixels();
		for(int i = 0; i < colors.Length; ++i)
	    {
			float prevAlpha = colors[i].a;
	        colors[i] = color;
			colors[i].a = prevAlpha;
	    }
		
		style.normal.background.SetPixels(colors);
		style.normal.background.Apply();
	}
}
