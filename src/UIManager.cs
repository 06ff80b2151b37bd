/*
 * Runs the menus and in-game panels of a level-based bike game from one MonoBehaviour. Button
 * handlers show and hide NGUI panels, play position tweens, and start coroutines that load a level
 * scene, fade, count up the score and slide the bike list. Awake reads saved progress from
 * PlayerPrefs and passes it to DataManager. Start caches the tweens that OnBack, OnPlay and the
 * Escape check use, so those need Start to have run. The chosen level travels through the static
 * currentLevelName and currentLevel, which the load, replay, next-level and scoring paths all
 * read, while Update handles Escape and keeps the level and bike arrows in step every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across scene loads. It turns true when the play panel is shown
    /// after a load or bike respawn, and false while a bike is replaced or a level is complete.
    /// </summary>
    public static bool isGameStart;
    public UIScrollView levelScrollView;
    public UIPanel homePanel;
    public UIPanel levelPanel;
    public UIPanel mainPanel;
    public UIPanel loadingpanel;
    public UIPanel inGamePlayPanel;
    public UIPanel pausePanel;
    public UIPanel levelCompletePanel;
    public UIPanel gameOverPanel;
    public UIPanel fadepanel;
    public UIPanel bikeSelectionPanel;
    public UIPanel instructionPanel;
    public GameObject setting;
    public GameObject home;
    public GameObject exitPanel;

    public UISprite checkmarkON;
    public UISprite checkmarkOFF;
    public GameObject[] Levels;
    /// <summary>
    /// minScore and coinsPerLevel are indexed by level number minus one, so level 1 reads element
    /// 0. Each needs an entry for every level that can be loaded.
    /// </summary>
    public int[] minScore;
    public int[] coinsPerLevel;
    public List<Transform> Bikes;
    public UILabel flipLabel;
    public UILabel levelDisplay;
    public UILabel collectedCoins;
    public UILabel scoreDisplay;
    public Transform coinImage;
    public GameObject levelScreen1;
    public GameObject levelScreen2;
    public GameObject levelScreen3;
    public UISlider loadingSlider;
    public Transform leftArrow;
    public Transform rightArrow;
    public Transform bikeLeftArrow;
    public Transform bikeRightArrow;
    public Transform play;
    public Transform settings;
    public Transform upgrades;
    public GameObject NextlevelButton;

    TweenPosition homePanelPosition;
    TweenPosition levelPanelPosition;
    TweenPosition playPosition;
    TweenPosition settingsPosition;
    TweenPosition upgradesPosition;
    TweenPosition morePosition;
    TweenPosition exitPosition;

    /// <summary>
    /// The next level to play: the saved completed level plus one at wake, later replaced by what
    /// DataManager.OnLevelComplete returns.
    /// </summary>
    int reachedLevelNumber;
    /// <summary>
    /// Scene name of the level, read as "Level" followed by its number. It is static, so the name
    /// survives loading that scene.
    /// </summary>
    public static string currentLevelName;
    public static int currentLevel;
    DataStore ds;
    string data;
    /// <summary>
    /// Lets Escape close the pause panel. OnPause clears it, and FalseBooleanValue sets it again on
    /// a later frame.
    /// </summary>
    bool escapeCanContinue;
    public static UIManager instance = null;
    /// <summary>
    /// Lock for the bike arrows. A slide clears it and the end of a moveBike coroutine sets it
    /// again, so presses during a slide are ignored.
    /// </summary>
    public static bool isLeftOrRight;
    /// <summary>
    /// Index of the bike in view, from 0 to Bikes.Count - 1. Update hides whichever arrow would
    /// step past either end.
    /// </summary>
    public int bikeCounter;
    public bool isRepositionedBike;
    public Vector3 newBikePos;
    public UISlider Temp;
    static int launchCount;
    int count;
    bool LevelCompleteCheck;
    private void OnApplicationPause(bool pauseStatus)
    {
    }
    void Awake()
    {
        Application.targetFrameRate = 60;
        // The last UIManager to wake becomes the static instance.
        instance = this;
        if (PlayerPrefs.HasKey("LevelCompleted"))
        {
            // The stored value is the highest level completed, so 3 gives 4. With no key, play starts
            // at level 1.
            reachedLevelNumber = PlayerPrefs.GetInt("LevelCompleted")+1;
        } 
        else
        {
            reachedLevelNumber = 1;
        }
        DataManager.OnStart (reachedLevelNumber);
        isGameStart = false ;
    }

void Start ()
    {
        // With a network connection and outside the macOS editor, this asks the object tagged ads
        // to show an interstitial. launchCount is static, so it counts across scene loads and
        // returns to 0 on every second counted launch.
        if(Application.internetReachability !=NetworkReachability.NotReachable
                                     && Application.platform != RuntimePlatform.OSXEditor){
            launchCount ++;
                                        
            GameObject.FindGameObjectWithTag("ads").GetComponent<GoogleMobileAdsImplementation>()
                        .SendMessage("show_admob_interstitial");
                                                
            if(launchCount==1){
                Debug.Log("launchcounr:");
            }else if(launchCount==2){
                launchCount =0;
            }
        }




        // OnBack, OnPlay and the Escape check in Update read these cached tweens, so they depend
        // on Start having run.
        homePanelPosition = homePanel.GetComponent<TweenPosition> ();
        levelPanelPosition = levelPanel.GetComponent<TweenPosition> ();

        playPosition = play.GetComponent<TweenPosition> ();
        settingsPosition = settings.GetComponent<TweenPosition> ();
        upgradesPosition = upgrades.GetComponent<TweenPosition> ();

        morePosition = settings.GetComponent<TweenPosition> ();
        exitPosition = upgrades.GetComponent<TweenPosition> ();

        leftArrow.gameObject.SetActive (false);

        // A default is written only when no choice was saved, so a stored OFF is kept.
        if (!PlayerPrefs.HasKey("SOUND"))
        {
            PlayerPrefs.SetString ("SOUND", "ON");
        }
		// Unlocks the bike arrows for the first press.
		isLeftOrRight =true;

    }

    void Update () 
    {
        if (Input.GetKeyDown (KeyCode.Escape))
        {
            // Taken before the handlers: a press that closes the settings or the level list only
            // goes back.
            bool closesPanel = setting.gameObject.activeSelf || levelPanelPosition.tweenFactor > 0;
                        	
                        	
            if (inGamePlayPanel.gameObject.activeSelf)
            {
                OnPause ();
                // The same Escape press goes on to the pause check below. OnPause has cleared
                // escapeCanContinue, so the pause panel just opened is not closed again at once.
                StartCoroutine ("FalseBooleanValue");
            }
            if (levelPanel.alpha == 1)
            {
                OnBack ();
            }
            if (pausePanel.gameObject.activeSelf && escapeCanContinue)
            {
                OnContinue ();
                escapeCanContinue = false;
            }
            if (setting.gameObject.activeSelf)
            {
                OnSettingBack ();
            }


            // Scene index 0 quits on Escape, unless the press closed a panel.
            if (Application.loadedLevel < 1 && !closesPanel)
            {
                Application.Quit ();
            }
        }

        // The score text refreshes every frame from the static BikeController.score.
        scoreDisplay.text = BikeController.score.ToString ();

        // The level list scrolls in 800-unit steps from a target of 0. On the first page (x above
        // -1) the left arrow is hidden. Three right presses reach -2400, past -1900, which hides
        // the right arrow. Any target in between shows both arrows.
        if (SpringPanel.instance.target.x > -1)
        {
            leftArrow.gameObject.SetActive (false);
            rightArrow.gameObject.SetActive (true);
        }
        else if (SpringPanel.instance.target.x < -1900)
        {
            leftArrow.gameObject.SetActive (true);
            rightArrow.gameObject.SetActive (false);
        }
        else
        {
            leftArrow.gameObject.SetActive (true);
            rightArrow.gameObject.SetActive (true);
        }

        // With 3 bikes, bikeCounter 2 hides the right arrow and 0 hides the left; with a single
        // bike both are hidden.
        if(bikeCounter==(Bikes.Count-1))
		{
			bikeRightArrow .gameObject .SetActive (false );
		}
		else
		{
			bikeRightArrow .gameObject .SetActive ( true);
		}
		if (bikeCounter == 0)
		{
			bikeLeftArrow.gameObject .SetActive (false );
		}
		else
		{
			bikeLeftArrow .gameObject .SetActive (true );
		}
    }
    public void OnupGrade()
    {
        homePanel.gameObject.SetActive(false);
        bikeSelectionPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Because it is started by name, it runs up to its first wait at once, so escapeCanContinue
    /// only turns true on a later frame.
    /// </summary>
    IEnumerator FalseBooleanValue ()
    {
        yield return new WaitForSeconds (0.000001f);
        escapeCanContinue = true;
    }
    public void OnLevelSelect()
    {
        // A press is ignored while the button's second child is active. The button name must be
        // "Level" plus a number, so "Level12" parses to 12.
        if (!UIButton.current.transform.GetChild(1).gameObject.activeSelf)
        {

            currentLevelName = UIButton.current.name;
            currentLevel = int.Parse(currentLevelName.Substring(5));
            loadingpanel.gameObject.SetActive(true);
            // LoadLevel puts both alphas back to 1 once it has swapped the panels.
            StartCoroutine("LoadLevel");
            levelPanel.alpha = 0;
            homePanel.alpha = 0;
        }
    }

    /// <summary>
    /// Starts the async scene load without waiting on it. The loading bar instead grows by a random
    /// share of frame time, between 0 and half of deltaTime, so at 60 frames per second each step
    /// adds at most about 0.008. Only once the bar reads exactly 1, and half a second more, are the
    /// menu panels hidden and the play panel shown.
    /// </summary>
    IEnumerator LoadLevel ()
    {
      
        levelDisplay.text = "Level " + currentLevel;
        Application.LoadLevelAsync(currentLevelName);

        while (loadingSlider.value != 1)
        {
            loadingSlider.value += Time.deltaTime * Random.Range(0, 0.5f);
            yield return 0;
        }
        yield return new WaitForSeconds(0.5f);
        levelPanel.gameObject.SetActive(false);
        homePanel.gameObject.SetActive(false);
        loadingpanel.gameObject.SetActive(false);
        mainPanel.gameObject.SetActive(false);
        BikeController.coinsCollected = 0;
        BikeController.score = 0;
        levelPanel.alpha = 1;
        homePanel.alpha = 1;

        inGamePlayPanel.gameObject.SetActive(true);
        isGameStart = true;
        SoundManger.instance.EngineSound();
        BikeController.score = 0;
        BikeController.coinsCollected = 0;
        // Score and coins are 0 here, so the label reads 0 of the level's total. Level 3, for
        // example, reads coinsPerLevel[2].
        collectedCoins.text = 0 + "/" + coinsPerLevel[currentLevel - 1];
        // The instructions open only while this key is absent, and writing the key stops them
        // showing on later loads.
        if (!PlayerPrefs.HasKey ("isForFirstTime"))
        {
            instructionPanel.gameObject.SetActive (true );
            PlayerPrefs.SetInt ("isForFirstTime", 1);
        }
        GameObject.FindGameObjectWithTag("ads").GetComponent<GoogleMobileAdsImplementation>()
        .SendMessage("show_admob_interstitial");
    }
    public void OnHelp()
    {
        homePanel.gameObject.SetActive (false);
        instructionPanel.gameObject.SetActive (true);
        // Only the help path shows the panel's second child, and OnHelpback hides it again.
        instructionPanel.transform.GetChild (1).gameObject.SetActive (true);
    }
    public void OnHelpback()
    {
        instructionPanel.transform.GetChild (1).gameObject.SetActive (false);
        homePanel.gameObject.SetActive (true);
        instructionPanel.gameObject.SetActive (false);
    }
    public void OnMoreGames ()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void OnReview()
    {
        Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.racing.app");
    }

    /// <summary>
    /// The next level comes from the current scene name, so "Level7" leads to "Level8", and the
    /// load reuses LoadLevel. Stars are reset first, so the next completion tweens them again from
    /// nothing.
    /// </summary>
    public void OnNextLevel ()
    {
        BikeController.score = 0;
        BikeController.coinsCollected = 0;
        ResetStars ();
        loadingSlider.value = 0;
        mainPanel.gameObject.SetActive(true);
        loadingpanel.gameObject.SetActive(true);
        levelCompletePanel.alpha = 0;
        currentLevel = int.Parse (currentLevelName.Substring (5));
        currentLevel++;
        currentLevelName = "Level" + currentLevel;
        StartCoroutine ("LoadLevel");
    }

    public void OnBack ()
    {
        // Playing the panel tweens backwards brings the home panel back. The home buttons then
        // replay with delays of 0.8, 1 and 1.2 seconds, so they arrive one after another.
        homePanelPosition.PlayReverse ();
        levelPanelPosition.PlayReverse ();
        playPosition.delay = .8f;
        settingsPosition.delay = 1;
        upgradesPosition.delay = 1.2f;
        exitPosition.Play ();
        morePosition.Play ();
        settingsPosition.Play ();
        upgradesPosition.Play ();
        playPosition.Play ();
    }

    public void OnRepos()
    {
        // isGameStart stays false while the new bike is made. WaitToRegenerateBike sets it true
        // after 0.7 seconds of scaled time.
        isGameStart = false;
        BikeController.instance.characterRagdoll.SetActive(false);
        gameOverPanel.gameObject.SetActive(false);
        inGamePlayPanel.gameObject.SetActive(true);
        GameManager.instance.GenrateNewBike();
        SoundManger.instance.EngineSound();
        StartCoroutine(WaitToRegenerateBike());
    }
    IEnumerator WaitToRegenerateBike()
    {
        float i = 0;
        while (i < 0.7f)
        {
            i += Time.deltaTime;
            yield return 0;
        }
        isGameStart = true;
    }
    public void OnReset()
    {

        Application.LoadLevel(0);
    }
    public void OnSettingBack()
    {
        home.gameObject.SetActive(true);
        setting.gameObject.SetActive(false);
    }
    public void OnSetting()
    {
        home.gameObject.SetActive(false);
        setting.gameObject.SetActive(true);
    }
    public void OnPlay ()
    {
        // The level panel must be active before its tween can play.
        levelPanel.gameObject .SetActive(true);
        homePanelPosition.Play ();
        levelPanelPosition.Play ();
    }

    IEnumerator ScreenChange ()
    {
        while (homePanel.alpha > 0)
        {
            homePanel.alpha -= Time.deltaTime * 0.5f;
            levelPanel.alpha += Time.deltaTime * 0.5f;
            yield return 0;
        }
    }

    public void OnLeftArrow ()
    {
        rightArrow.gameObject.SetActive (true);
        // The spring panel is enabled so it eases toward the moved target; Update then keeps the
        // arrows right on every later frame.
        levelScrollView.GetComponent<SpringPanel> ().enabled = true;
        SpringPanel.instance.target.x += 800;
        if (SpringPanel.instance.target.x > -1)
        {
            leftArrow.gameObject.SetActive (false);
        }
    }

    public void OnRightArrow ()
    {
        leftArrow.gameObject.SetActive (true);
        levelScrollView.GetComponent<SpringPanel> ().enabled = true;
        SpringPanel.instance.target.x -= 800;

        if (SpringPanel.instance.target.x < -1900)
        {
            rightArrow.gameObject.SetActive (false);
        }
    }

    public void OnPause ()
    {
        GameObject.FindGameObjectWithTag("ads").GetComponent<GoogleMobileAdsImplementation>()
            .SendMessage("show_admob_interstitial");
        // Time is slowed almost to a stop. OnContinue, OnReplay and OnMenu set it back to 1.
        Time.timeScale = 0.000001f;
        // A value left from an earlier pause would let the opening Escape press continue at once.
        escapeCanContinue = false;
        pausePanel.gameObject.SetActive (true);
        inGamePlayPanel.gameObject.SetActive (false);
    }

    public void OnContinue ()
    {
        Time.timeScale = 1;
        pausePanel.gameObject.SetActive (false);
        inGamePlayPanel.gameObject.SetActive (true);
    }

    public void OnReplay ()
    {
        BikeController.score = 0;
        BikeController.coinsCollected = 0;
        ResetStars ();
        gameOverPanel.gameObject.SetActive(false);
        pausePanel.gameObject.SetActive (false);
        loadingSlider.value = 0;
        // This can run from the pause panel, where time is nearly stopped. FadeInOut steps alpha
        // by deltaTime, so without a scale of 1 the fade would barely move.
        Time.timeScale = 1f;
        fadepanel.gameObject.SetActive (true);
        StartCoroutine (FadeInOut ());


    }

    /// <summary>
    /// Fades to opaque at one unit of alpha per second, reloads the current level scene and waits
    /// for it, then fades back out before showing the play panel. Each loop ends only when alpha
    /// reads exactly 1 or 0.
    /// </summary>
    IEnumerator FadeInOut ()
    {

        while (fadepanel.alpha != 1)
        {
            fadepanel.alpha += Time.deltaTime;
            yield return 0;
        }

        AsyncOperation async = Application.LoadLevelAsync (currentLevelName);
        yield return async;

        while (fadepanel.alpha != 0)
        {
            fadepanel.alpha -= Time.deltaTime;
            yield return 0;
        }

        yield return new WaitForSeconds (.5f);

        levelPanel.gameObject.SetActive (false);
        homePanel.gameObject.SetActive (false);
        loadingpanel.gameObject.SetActive (false);

        mainPanel.gameObject.SetActive (false);
        levelPanel.alpha = 1;
        homePanel.alpha = 1;
        inGamePlayPanel.gameObject.SetActive (true);
        isGameStart = true;
        SoundManger.instance.EngineSound();
			GameObject.FindGameObjectWithTag("ads").GetComponent<GoogleMobileAdsImplementation>()
			.SendMessage("show_admob_interstitial");		
    }



    public void OnMenu ()
    {
        Time.timeScale = 1;
        ResetStars ();
        Application.LoadLevel ("StartScene"); 

    }

    public void OnGameComplete ()
    {
		count++;

				GameObject.FindGameObjectWithTag("ads").GetComponent<GoogleMobileAdsImplementation>()
					.SendMessage("show_admob_interstitial");
        isGameStart = false;
        inGamePlayPanel.gameObject.SetActive (false);
        // At level 45 the Next button is hidden, so OnNextLevel is not offered from there.
        if (currentLevel == 45)
        {
            NextlevelButton.SetActive(false);
        }
        // The panel is shown through alpha here, and hidden through alpha in ResetStars and
        // OnNextLevel.
        levelCompletePanel.alpha = 1;
        StartCoroutine ("ScoreCounting");
    }

    void ResetStars ()
    {
        // Only a shown level-complete panel needs clearing. Its three filled stars are scaled to
        // zero, so their TweenScale grows them again next time.
        if (levelCompletePanel.gameObject.activeSelf)
        {
            for (int i = 0; i < 3; i++)
            {
                LevelComplete.instance.stars [i].transform.GetChild (0).localScale = Vector3.zero;
            }
            levelCompletePanel.alpha = 0;
        }
    }

    /// <summary>
    /// Counts the shown score up by 20 per frame and clamps it at the final score. A score of 2050
    /// takes 103 frames: 102 steps reach 2040 and the next clamps to 2050, while a score of 0 skips
    /// the loop. At the end, the star total goes to DataManager, whose return becomes the next
    /// level reached.
    /// </summary>
    IEnumerator ScoreCounting ()
    {

        int stars = 0;
        int counter = 0;
        while (counter != BikeController.score)
        {

            counter += 20;

            if (counter > BikeController.score)
            {
                counter = BikeController.score;
            }

            // The thresholds are strict. With a minimum of 2000, 2001 earns one star, 2501 two and
            // 3001 three. Each star shows and sounds once, on the frame its threshold is passed.
            if (counter > minScore [currentLevel - 1] && stars < 1)
            {
                LevelComplete.instance.stars [0].transform.GetChild (0).gameObject.SetActive (true);
                LevelComplete.instance.stars [0].transform.GetChild (0).GetComponent<TweenScale> ().Play ();
                SoundManger.instance.StarSound();
                stars = 1;
            }

            if (counter > minScore [currentLevel - 1] + 500 && stars < 2)
            {
                LevelComplete.instance.stars [1].transform.GetChild (0).gameObject.SetActive (true);
                LevelComplete.instance.stars [1].transform.GetChild (0).GetComponent<TweenScale> ().Play ();
                SoundManger.instance.StarSound();
                stars = 2;
            }

            if (counter > minScore [currentLevel - 1] + 1000 && stars < 3)
            {
                LevelComplete.instance.stars [2].transform.GetChild (0).gameObject.SetActive (true);
                LevelComplete.instance.stars [2].transform.GetChild (0).GetComponent<TweenScale> ().Play ();
                SoundManger.instance.StarSound();
                stars = 3;
            }

            LevelComplete.instance.score.text = counter.ToString ();

            yield return 0;
        }

        reachedLevelNumber = DataManager.OnLevelComplete (currentLevel, currentLevelName, stars);
    }

    /// <summary>
    /// Shows the game-over panel in place of the play panel; OnReplay and OnRepos both hide it
    /// again.
    /// </summary>
    public void OnGameOver ()
    {

        GameObject.FindGameObjectWithTag("ads").GetComponent<GoogleMobileAdsImplementation>()
            .SendMessage("show_admob_interstitial");

        inGamePlayPanel.gameObject.SetActive (false);
        gameOverPanel.gameObject.SetActive (true);
    }

    public void OnSoundOnOff()
    {
        // The pressed button's name decides the saved setting. A name other than ON or OFF changes
        // nothing.
        if (UIButton.current.name.Equals("ON"))
        {
            PlayerPrefs.SetString("SOUND", "ON");
        }

        if (UIButton.current.name.Equals("OFF"))
        {
            PlayerPrefs.SetString("SOUND", "OFF");
        }
    }
    public void OnLeftArrowBike()
    {
        if (isLeftOrRight) {
			// Every bike shifts by the same 1000 units, so the whole row slides and the next bike
			// takes the middle spot.
			bikeCounter--;
			isLeftOrRight = false;
			foreach(Transform bike in Bikes)
			{
				StartCoroutine (moveBike(bike ,bike .localPosition- new Vector3 (1000,0,0)));
			}
		}
    }
    public void OnRightArrowBike()
    {
        if (isLeftOrRight) {
			bikeCounter++;
			isLeftOrRight = false;
			foreach(Transform bike in Bikes)
			{
				StartCoroutine (moveBike(bike ,bike .localPosition+ new Vector3 (1000,0,0)));
			}
		}
    }
    public void OnSelectBike()
    {
        homePanel.gameObject.SetActive(true);
        mainPanel.gameObject.SetActive(true);
        bikeSelectionPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Eases a bike toward newPos by lerping from its current position with a factor that grows by
    /// deltaTime. Once the factor reaches 1, after about a second, the bike sits exactly at newPos.
    /// The first of these coroutines to finish reopens the arrows.
    /// </summary>
    IEnumerator moveBike(Transform bike ,Vector3 newPos)
    {
        float i=0;
        while (i<1) {
			i+= Time.deltaTime;
			bike.localPosition = Vector3.Lerp (bike.localPosition,newPos , i);
			yield return 0;
		}
		isLeftOrRight = true;
    }

    public void OnMoreButnClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzle.app");
    }

    public void OnExit()
    {

        GameObject.FindGameObjectWithTag("ads").GetComponent<GoogleMobileAdsImplementation>()
            .SendMessage("show_admob_interstitial");
        home.gameObject.SetActive(false);
        exitPanel.gameObject.SetActive(true);
    }
    public void OnExitNoBtn()
    {
        home.gameObject.SetActive(true);
        exitPanel.gameObject.SetActive(false);
    }
    public void onExitYesBtn()
    {
        // Application.Quit does nothing in the editor, so only the log line shows there.
        Application.Quit();
        print("Game Quit");
    }
  
    void OnEnable ()
    {

    }

    void OnDisable ()
    {
		

		
    }
}
