/*
 * Runs an eight-phase in-game tutorial (phases 0 to 7) as a scene-persistent singleton.
 * startTutorial builds the localized texts, dims part of the board and shows phase 0. Update then
 * fades the four text objects in over about one second and sets the game state to
 * WaitingForTutorialInput. Each inputReceived call goes to nextPhase, which shows the next text,
 * seeds the game and lock grids for that step and starts a new fade. A call while on phase 7 goes
 * to endTutorial, which restores the board and restarts the level. Shared state is the static
 * currentPhase and increaseOpacity, plus DalverelGameModel.state and isInTutorial.
 */
using UnityEngine;

public class DalverelTutorial : MonoBehaviour {

    public GameObject title;
	public GameObject title2;
    public GameObject text;
    public GameObject touch;
	
	public GameObject BoardBack;
	public GameObject BoardBack2;
	
    private string[] strTitle;
    private string[] strTitle2;
    private string[] strText;
    private string strTouch;
	
	public Sprite[] icons;
	public GameObject actionIcon;

    /// <summary>
    /// Set by startTutorial and nextPhase to start a fade; Update clears it once opacity reaches 1.
    /// </summary>
    public static bool increaseOpacity;

    public static DalverelTutorial Instance { get; private set; }

    /// <summary>
    /// Indexes the eight string arrays while 0 to 7; endTutorial sets it to 8 to mark the tutorial
    /// finished.
    /// </summary>
    public static int currentPhase = 0;

    /// <summary>
    /// Alpha from 0 to 1 that setOpacity applies to all four text objects.
    /// </summary>
    private float opacity;

    /// <summary>
    /// The first instance claims Instance; any later copy destroys itself and returns before it can
    /// replace it, and the kept one survives scene loads.
    /// </summary>
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        DontDestroyOnLoad(gameObject);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (increaseOpacity)
        {
            // Frame-time based, so the fade takes about one second at any frame rate, e.g. roughly
            // 60 steps of 1/60 at 60 fps.
            opacity += Time.deltaTime;

            setOpacity();

            // The last step can overshoot, e.g. 0.99 + 0.02, so the value is clamped to exactly 1.
            if (opacity >= 1.0f)
            {
                opacity = 1.0f;
                increaseOpacity = false;

                // After endTutorial sets the phase to 8, a fade that completes no longer sets the
                // game state to WaitingForTutorialInput.
                if (currentPhase <= 7)
                    DalverelGameModel.state = DalverelGameModel.State.WaitingForTutorialInput;
            }
        }
	}

    public void startTutorial()
    {
        DalverelParticleHandler.Instance.updateValues(0, 0);

        BoardBack.SetActive(false);
        BoardBack2.SetActive(true);
		
		// The action icon starts empty; phases 3 to 6 assign a sprite from icons.
		actionIcon.GetComponent<SpriteRenderer>().sprite = null;
		actionIcon.gameObject.transform.localScale = new Vector3(0.35f, 0.35f, 0);
		
		// Copies tile 0's color with alpha 0 onto tiles 4, 9, 14 and 19, which hides them;
		// endTutorial writes the same color back with alpha 1.
		Color c = DalverelGameModel.Instance.backTiles [0].gameObject.GetComponent<SpriteRenderer> ().color;
        c.a = 0;
        DalverelGameModel.Instance.backTiles[4].gameObject.GetComponent<SpriteRenderer>().color = c;
        DalverelGameModel.Instance.backTiles[9].gameObject.GetComponent<SpriteRenderer>().color = c;
        DalverelGameModel.Instance.backTiles[14].gameObject.GetComponent<SpriteRenderer>().color = c;
        DalverelGameModel.Instance.backTiles[19].gameObject.GetComponent<SpriteRenderer>().color = c;
        
		currentPhase = 0;

        DalverelGameModel.isInTutorial = true;
		
		// One slot per phase 0 to 7, matching the upper bound nextPhase allows.
		strTitle = new string[8];
        strTitle2 = new string[8];
        strText = new string[8];
		
		// Turkish texts when the system language is Turkish, English for every other language.
		if (Application.systemLanguage == SystemLanguage.Turkish) {
			strTitle [0] = "2048";
			strTitle2 [0] = "ENDLESS SAGA";
			strText [0] = "Bu oyun orjinali olan \n2048 gibi oynanmasına \nrağmen, temel açıdan \noldukça farklıdır.";

			strTitle [1] = "KİLİTLER";
			strTitle2 [1] = "Kilitleri Açmalısınız!";
			strText [1] = "Ekranın üst bölümünde \nkilitler bulunmaktadır. \nBölüm geçmek için \nonları açmalısınız.";

			strTitle [2] = "ANAHTARLAR";
			strTitle2 [2] = "Onlara İhtiyacınız Var!";
			strText [2] = "Size verilen anahtarlar \nile kilitleri açın.";

			strTitle [3] = "TOPLAMA";
			strTitle2 [3] = "Anahtarlar Toplanabilir";
			strText [3] = "Aşağı ok'a basın ve \nanahtarları toplayın.";

			strTitle [4] = "HAREKET ETME";
			strTitle2 [4] = "Anahtarları Hareket Ettir";
			strText [4] = "Sağ ok'a \nbasarak \nkilit ile anahtarı \naynı hizaya getirin.";

			strTitle [5] = "AÇMADAN ÖNCE";
			strTitle2 [5] = "Kilit & Anahtar";
			strText [5] = "Açma işleminden önce \nanahtar en üst satırda \nolmalıdır. Bunun için \nyukarı ok'a basın.";

			strTitle [6] = "KİLİDİ AÇMA";
			strTitle2 [6] = "Bölüm Tamamlandı";
			strText [6] = "Yukarı ok'a \nbasın ve kilidi açın.";

			strTitle [7] = "MÜKEMMEL";
			strTitle2 [7] = "Artık Hazırsınız";
			strText [7] = "Bölümleri tamamlamaya \nodaklanın. Bu oyunda, \ngerekmediği sürece \nbüyük rakamlar yapmayın.";

			strTouch = "SPACE'E BASIN";
		} else {
			strTitle [0] = "2048";
			strTitle2 [0] = "ENDLESS SAGA";
			strText [0] = "This game is played \nlike the original one,\nbut totally different\nfrom its ancestor.";

			strTitle [1] = "LOCKS";
			strTitle2 [1] = "You Must Open All Locks!";
			strText [1] = "Top part of the screen\ncontains the locks.\nOpen them in order to\ncomplete a level.";

			strTitle [2] = "KEYS";
			strTitle2 [2] = "You need them!";
			strText [2] = "You can open doors with \nthe keys given to you.";

			strTitle [3] = "ADDING";
			strTitle2 [3] = "Keys Can Be Added";
			strText [3] = "Press down arrow \n and add the keys.";

			strTitle [4] = "MOVING";
			strTitle2 [4] = "Move Keys For The Locks";
			strText [4] = "Press right arrow \n and make the \nplaces of the key and \nthe lock are the same.";

			strTitle [5] = "BEFORE UNLOCK";
			strTitle2 [5] = "Locks & Keys";
			strText [5] = "Keys must be on the \ntop line before unlock. \nPress up arrow \n for it.";

			strTitle [6] = "UNLOCK";
			strTitle2 [6] = "Complete The Level";
			strText [6] = "Press up again \n and unlock it.";

			strTitle [7] = "PERFECT";
			strTitle2 [7] = "You Are Ready";
			strText [7] = "Focus on completing \nlevels. Do not make \nbig numbers unless it \nis really necessary.";

			strTouch = "CLICK SPACE TO CONTINUE";
		}

        // Colors come from DalverelColors palette lookups at fixed level numbers.
        Camera.main.backgroundColor = DalverelColors.colorLockBackgroundForLevel(55);

        title.transform.GetComponent<TextMesh>().text = strTitle[currentPhase];
        title.transform.GetComponent<TextMesh>().color = DalverelColors.colorTileBackgroundForLevel(7);
        title2.transform.GetComponent<TextMesh>().text = strTitle2[currentPhase];
        title2.transform.GetComponent<TextMesh>().color = DalverelColors.colorTileBackgroundForLevel(5);
		
        text.transform.GetComponent<TextMesh>().text = strText[currentPhase];
        text.transform.GetComponent<TextMesh>().color = DalverelColors.colorTileBackgroundForLevel(3);
		
        touch.transform.GetComponent<TextMesh>().text = strTouch;
        touch.transform.GetComponent<TextMesh>().color = DalverelColors.colorTileBackgroundForLevel(1);

        // Texts start fully transparent so that Update can fade them in.
        opacity = 0;
        setOpacity();

        increaseOpacity = true;
    }

    /// <summary>
    /// Changes only the alpha of each text's renderer material color and keeps its RGB, so it can
    /// be called every frame of the fade.
    /// </summary>
    public void setOpacity()
    {
        Color c = title.renderer.material.color;
        c.a = opacity;
        title.renderer.material.color = c;

        c = title2.renderer.material.color;
        c.a = opacity;
        title2.renderer.material.color = c;

        c = text.renderer.material.color;
        c.a = opacity;
        text.renderer.material.color = c;

        c = touch.renderer.material.color;
        c.a = opacity;
        touch.renderer.material.color = c;
    }

    /// <summary>
    /// Advances while the phase is below 7; a call on phase 7 ends the tutorial instead, so eight
    /// calls after startTutorial reach endTutorial.
    /// </summary>
    public void nextPhase()
    {
		Debug.Log ("nextPhase() " + currentPhase);
        if (currentPhase < 7)
        {
            currentPhase++;

            title.transform.GetComponent<TextMesh>().text = strTitle[currentPhase];
            title.transform.GetComponent<TextMesh>().color = DalverelColors.colorTileBackgroundForLevel(7);
            title2.transform.GetComponent<TextMesh>().text = strTitle2[currentPhase];
            title2.transform.GetComponent<TextMesh>().color = DalverelColors.colorTileBackgroundForLevel(5);

            text.transform.GetComponent<TextMesh>().text = strText[currentPhase];
            text.transform.GetComponent<TextMesh>().color = DalverelColors.colorTileBackgroundForLevel(3);

            touch.transform.GetComponent<TextMesh>().text = strTouch;
            touch.transform.GetComponent<TextMesh>().color = DalverelColors.colorTileBackgroundForLevel(1);

            opacity = 0;
            setOpacity();

            increaseOpacity = true;
            // The state stays InTutorial until Update finishes the fade and switches it to
            // WaitingForTutorialInput.
            DalverelGameModel.state = DalverelGameModel.State.InTutorial;
            
            if (currentPhase == 1)
            {
                // Places a lock with value 2 at grid position [3, 3].
                DalverelGameModel.Instance.gridLocks[3, 3].lockValue = 2;
            }

            if (currentPhase == 2)
            {
                // Puts a value-1 tile at [1, 0]. Because of the two-line text here, the text moves
                // down 0.5; phase 4 moves it up, phase 6 down and phase 7 up again, so by phase 7
                // it is back where it started.
                DalverelGameModel.Instance.gridGame[1, 0].value = 1;
                text.transform.position = new Vector3(text.transform.position.x, text.transform.position.y - 0.5f, text.transform.position.z);
            }

            if (currentPhase == 3)
            {
                // Adds a second value-1 tile at [1, 3]. From here through phase 6 the touch prompt
                // is blanked and an action icon replaces it, so icons needs at least three
                // entries.
                DalverelGameModel.Instance.gridGame[1, 3].value = 1;
                touch.transform.GetComponent<TextMesh>().text = string.Empty;
				actionIcon.GetComponent<SpriteRenderer>().sprite = icons[0];
            }

            if (currentPhase == 4)
            {
                text.transform.position = new Vector3(text.transform.position.x, text.transform.position.y + 0.5f, text.transform.position.z);
                touch.transform.GetComponent<TextMesh>().text = string.Empty;
				actionIcon.GetComponent<SpriteRenderer>().sprite = icons[1];
            }

            if (currentPhase == 5)
            {
                touch.transform.GetComponent<TextMesh>().text = string.Empty;
				actionIcon.GetComponent<SpriteRenderer>().sprite = icons[2];
            }

            if (currentPhase == 6)
            {
                text.transform.position = new Vector3(text.transform.position.x, text.transform.position.y - 0.5f, text.transform.position.z);
                touch.transform.GetComponent<TextMesh>().text = string.Empty;
				// Phase 6 reuses icon 2 from phase 5.
				actionIcon.GetComponent<SpriteRenderer>().sprite = icons[2];
            }

            if (currentPhase == 7)
            {
                text.transform.position = new Vector3(text.transform.position.x, text.transform.position.y + 0.5f, text.transform.position.z);
				// The touch prompt set earlier in this call stays visible again and the icon is
				// cleared for the final phase.
				actionIcon.GetComponent<SpriteRenderer>().sprite = null;
            }
        }
        else
        {
            endTutorial();
        }
    }

    /// <summary>
    /// Every input advances the phase directly; no input type is checked here.
    /// </summary>
    public void inputReceived()
    {
        nextPhase();
    }

    /// <summary>
    /// Undoes what startTutorial changed: board backs, hidden tile alpha and texts. It sets phase
    /// 8, clears isInTutorial before calling restartLevel, and leaves increaseOpacity untouched.
    /// </summary>
    public void endTutorial()
    {
		currentPhase = 8;
		
        BoardBack.SetActive(true);
        BoardBack2.SetActive(false);

		Color c = DalverelGameModel.Instance.backTiles [0].gameObject.GetComponent<SpriteRenderer> ().color;
        c.a = 1;
        DalverelGameModel.Instance.backTiles[4].gameObject.GetComponent<SpriteRenderer>().color = c;
        DalverelGameModel.Instance.backTiles[9].gameObject.GetComponent<SpriteRenderer>().color = c;
        DalverelGameModel.Instance.backTiles[14].gameObject.GetComponent<SpriteRenderer>().color = c;
        DalverelGameModel.Instance.backTiles[19].gameObject.GetComponent<SpriteRenderer>().color = c;

        title.transform.GetComponent<TextMesh>().text = string.Empty;
        title2.transform.GetComponent<TextMesh>().text = string.Empty;
        text.transform.GetComponent<TextMesh>().text = string.Empty;
        touch.transform.GetComponent<TextMesh>().text = string.Empty;

        DalverelGameModel.isInTutorial = false;
        DalverelGameModel.Instance.restartLevel();
    }
}
