/*
 * Drives the level-select map scene. On Start it restores the music position, greys out locked
 * levels, picks the normal or hardcore map, places Timo on the matching path and points the camera
 * at the selected level. In time attack mode it chains levels without input. Each frame Update
 * reads Escape and Backspace, keeps the camera on Timo during time attack and passes elapsed time
 * to whichever subtitle object is active. Buttons and LevelMapButton call the public methods to
 * open panels, switch maps and load the gameplay scene, and the chosen id sits in currentLevelId
 * until PlayLevel hands it to the LevelManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BayatGames.SaveGameFree;

public class LevelMap : MonoBehaviour
{
    /*GameObject references*/
    [SerializeField] private GameObject camController;
    [SerializeField] private int currentLevelId;
    [SerializeField] private GameObject levelManagerObject;
    private LevelManager levelManager;

    [SerializeField] private GameObject levelPanel;
    [SerializeField] private GameObject hcMap;
    [SerializeField] private GameObject hcMapBtn;
    [SerializeField] private GameObject normalMap;
    [SerializeField] private GameObject normalMapBtn;

    /*Musics & Sounds*/
    [SerializeField] private AudioClip hcMapSound;
    [SerializeField] private AudioClip normalMapSound;
    [SerializeField] private AudioClip paperSound;
    [SerializeField] private AudioClip clicSound;
    [SerializeField] private AudioClip hcWelcomeSound;
    [SerializeField] private AudioClip ultimeBravoSound;
    [SerializeField] private GameObject hcWelcomeSub;
    [SerializeField] private GameObject ultimeBravoSub;

    /*Miscellaneous GameObjects*/
    [SerializeField] private GameObject mapContainer;
    [SerializeField] private GameObject loadingScreen;
    [SerializeField] private GameObject timeAttackUI;

    [SerializeField] private PathCreation.PathCreator[] pathsGroup;

    /*Timo reference*/
    [SerializeField] private GameObject timo;
    [SerializeField] private GameObject timoSprite;
    private AnimatedTimo animatedTimo;

    private float xClick;

    private GameController.GameMode gameMode;

    /*Settings GameObjects*/
    [SerializeField] private GameObject settingsScreen;
    [SerializeField] private GameObject settingsBtn;
    [SerializeField] private GameObject backToMapBtn;
    [SerializeField] private GameObject backToMenuBtn;


    [SerializeField] private GameObject streamerScreen;

    private float timePassed;

    void Awake()
    {
        // The LevelManager is looked up once in Awake, so Start and every later call can use it
        // without searching again.
        levelManager = levelManagerObject.GetComponent<LevelManager>();
    }

    /*Initialiser*/
    void Start()
    {
        // The Animator stays off until GoToHCMode or GoToNormalMode turns it on for a map
        // transition, and the StopAnimator methods turn it off again.
        transform.GetComponent<Animator>().enabled = false;

        currentLevelId = 0;
        // Time.timeScale is set back to 1 so the map's Invoke delays and deltaTime-based timing
        // run at normal speed whatever value it had before.
        Time.timeScale = 1;
        /*Update Map*/
        checkLevelsAvailable();

        xClick = -1000;

        // Resumes the map music at the playback position stored under "musicTime", so it does not
        // restart from zero each time the scene loads.
        GameObject.Find("Main Camera").GetComponent<AudioSource>().time = PlayerPrefs.GetFloat("musicTime");

        // initTimeAttack runs before setMapPosition and reads the current level directly, so in
        // time attack a level must already be selected.
        if (PlayerPrefs.GetInt("timeAttack") == 1)
        {
            initTimeAttack();
        }

        /*For the levelpanel, set the correct position*/
        setMapPosition();

        // A level counts as done when its highscore is nonzero, and all ten ids from 0 to 9 must
        // be done to trigger the ultimeBravo voice line and subtitle.
        bool allLevelDone = true;
        for (int i = 0; i < 10; i++)
        {
            if (levelManager.GetLevelById(i).highscore == 0)
            {
                allLevelDone = false;
            }
        }

        if (allLevelDone)
        {
            // The one-time flag is kept with SaveGame on every platform except WebGL, which uses
            // PlayerPrefs. In both branches it is set to 1 after the first play, so the line is
            // heard once per save.
            if (Application.platform != RuntimePlatform.WebGLPlayer)
            { 
                if (SaveGame.Load<int>("UltimeBravo") == 0)
                {

                    // The child "Main Camera" music is stopped and scheduled to restart 48 seconds
                    // later, so the voice line plays without the music.
                    transform.Find("Main Camera").GetComponent<AudioSource>().Stop();
                    transform.Find("Main Camera").GetComponent<AudioSource>().PlayDelayed(48);
                    this.GetComponent<AudioSource>().PlayOneShot(ultimeBravoSound);
                    ultimeBravoSub.SetActive(true);
                    SaveGame.Save<int>("UltimeBravo", 1);

                }
            }
            else if (PlayerPrefs.GetInt("UltimeBravo") == 0)
            {
                transform.Find("Main Camera").GetComponent<AudioSource>().Stop();
                transform.Find("Main Camera").GetComponent<AudioSource>().PlayDelayed(48);
                this.GetComponent<AudioSource>().PlayOneShot(ultimeBravoSound);
                ultimeBravoSub.SetActive(true);
                PlayerPrefs.SetInt("UltimeBravo", 1);
            }
        }

        if (Application.isMobilePlatform)
        {
            backToMapBtn.transform.Find("Image").gameObject.SetActive(false);
            backToMenuBtn.transform.Find("Image").gameObject.SetActive(false);
        }
    }

    void Update()
    {
        getInput();

        if (PlayerPrefs.GetInt("timeAttack") == 1) 
        {
            updateTimeAttack();
        }

        updateSub();
    }

    private void updateSub()
    {
        if (timePassed >= 0)
        {
            timePassed += Time.deltaTime;

            // Time builds up and is handed on in slices just over 0.1 s long. For example, frames
            // of 0.04 s give 0.04, 0.08 and 0.12, and at 0.12 the active subtitle gets
            // UpdateTimeline(0.12) and the counter resets, so it receives the slice length rather
            // than the total. hcWelcomeSub is served first when both are active.
            if (timePassed > 1.0f / 10.0f)
            {
                if (hcWelcomeSub.activeSelf)
                {
                    hcWelcomeSub.GetComponent<SubtitilesManager>().UpdateTimeline(timePassed);
                }
                else if (ultimeBravoSub.activeSelf)
                {
                    ultimeBravoSub.GetComponent<SubtitilesManager>().UpdateTimeline(timePassed);
                }

                timePassed = 0;
            }
        }

        
    }

    /*Get which key is down*/
    void getInput()
    {
        // Escape closes the level panel first, otherwise the settings screen, otherwise opens
        // settings. Nothing happens while the streamer screen is shown.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (levelPanel.activeSelf && !streamerScreen.activeSelf)
            {
                CloseLevelPanel();
            }

            else if(settingsScreen.activeSelf && !streamerScreen.activeSelf)
            {
                CloseSettings();
            }
            else if (!streamerScreen.activeSelf)
            {
                OpenSettings();
            }
        }

        // Backspace goes back to the menu only from the settings screen.
        if (Input.GetKeyDown(KeyCode.Backspace) && settingsScreen.activeSelf && !streamerScreen.activeSelf)
        {
            BackToMenu();
            
        }
    }

    /*To check the levels avaiable, to change the level map*/
    void checkLevelsAvailable()
    {
        // Only normal levels 0 to 4 are checked. Level i maps to the child "LevelStars" + (i+1),
        // so level 0 is LevelStars1, and each locked one gets a 50% grey tint.
        for(int i = 0; i < 5; i++)
        {
            if (!levelManager.GetLevelById(i).available)
            {
                normalMap.transform.Find("LevelButtons").Find("LevelStars" + (i+1)).GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
        }

        // The hardcore map button shows only once level 5, the first id on the hardcore map, is
        // available.
        hcMapBtn.SetActive(levelManager.GetLevelById(5).available);
    }

    /*Set correct level map in function of the level selected*/
    void setMapPosition()
    {
        LevelObject levelSelected = levelManager.GetCurrentLevel();

        // With no level selected yet, level 0 is selected so the rest of the method has a level to
        // work with.
        if(levelSelected == null)
        {
            levelManager.SelectLevel(0);
            levelSelected = levelManager.GetCurrentLevel();
        }

        // placeTimo reads the current level itself, so it must run after the selection above.
        placeTimo();

        // Ids 0 to 4 and the hidden level 10 show the normal map, and ids 5 to 9 show the hardcore
        // map. In the normal case hcMapBtn keeps the state set by checkLevelsAvailable, which must
        // therefore run first.
        if (levelSelected.id < 5 || levelSelected.id == 10)
        {
            hcMap.SetActive(false);
            normalMap.SetActive(true);
            normalMapBtn.SetActive(false);
        }
        else
        {
            hcMap.SetActive(true);
            normalMap.SetActive(false);
            hcMapBtn.SetActive(false);
            normalMapBtn.SetActive(true);
        }

        if (levelSelected != null)
        {
            // The camera moves to the selected level's button on the map just shown, for example
            // id 7 targets hcMap's LevelStars8. Ids of 10 or more skip the camera move.
            if (levelSelected.id < 10)
            {
                if (levelSelected.id < 5)
                {
                    camController.GetComponent<LevelMapCamera>().MoveTo(normalMap.transform.Find("LevelButtons").Find("LevelStars" + (levelSelected.id + 1)).transform.position);
                }
                else
                {
                    camController.GetComponent<LevelMapCamera>().MoveTo(hcMap.transform.Find("LevelButtons").Find("LevelStars" + (levelSelected.id + 1)).transform.position);
                }
            }

            
        }
    }

    void placeTimo()
    {
        // Each level id maps to a path in pathsGroup. Ids 0 to 3 use the path of the same index,
        // and ids 5 to 8 use index id-5, so id 6 uses pathsGroup[1]. Ids 4 and 9 put Timo at the
        // end of paths 3 and 8, and ids of 10 or more match no branch and leave Timo where he is.
        LevelObject levelSelected = levelManager.GetCurrentLevel();
        /*If its the first level : The default position*/
        if (levelSelected == null || levelSelected.id == 0)
        {
            timo.GetComponent<TimoOnPath>().ChangePosition(pathsGroup[0]);
        }
        /*If the HC world already unlocked : HC worldMap*/
        else if (levelSelected.id > 4 && levelSelected.id < 9)
        {
            timo.GetComponent<TimoOnPath>().ChangePosition(pathsGroup[levelSelected.id-5]);
        }
        else if(levelSelected.id < 4)
        {
            timo.GetComponent<TimoOnPath>().ChangePosition(pathsGroup[levelSelected.id]);
        }
        else if (levelSelected.id == 4)
        {
            timo.GetComponent<TimoOnPath>().ChangePosition(pathsGroup[3]);
            // GoEndOfPath after ChangePosition puts Timo at the far end of the path rather than at
            // its start.
            timo.GetComponent<TimoOnPath>().GoEndOfPath();
        }
        else if (levelSelected.id == 9)
        {
            timo.GetComponent<TimoOnPath>().ChangePosition(pathsGroup[8]);
            timo.GetComponent<TimoOnPath>().GoEndOfPath();
        }
    }

    /*Open the settings*/
    public void OpenSettings()
    {
        settingsScreen.SetActive(true);
        settingsBtn.SetActive(false);
        // Camera movement stays locked while settings are open, and CloseSettings unlocks it. Both
        // methods play the paper sound.
        camController.GetComponent<LevelMapCamera>().LockMove();

        this.GetComponent<AudioSource>().PlayOneShot(paperSound);
    }

    /*Close settings*/
    public void CloseSettings()
    {
        settingsScreen.SetActive(false);
        settingsBtn.SetActive(true);
        camController.GetComponent<LevelMapCamera>().UnlockMove();

        this.GetComponent<AudioSource>().PlayOneShot(paperSound);
    }

    /*Time Attack : When the player select the time attack mode, all the level available are launch*/
    private void initTimeAttack()
    {
        // The current level becomes the starting point of the chain.
        currentLevelId = levelManager.GetCurrentLevel().id;
        gameMode = GameController.GameMode.TIME_ATTACK;

        camController.GetComponent<LevelMapCamera>().LockMove();

        timeAttackUI.SetActive(true);
        // Hiding the normal map's level buttons stops the player from opening a level panel during
        // the run.
        normalMap.transform.Find("LevelButtons").gameObject.SetActive(false);

        // A nonzero lastTiming means the current level has a recorded time. In that case Timo
        // walks his path and after 3.5 s PlayNextLevel loads the following id. With no time,
        // PlayFirstLevel loads currentLevelId after 1 s.
        if (levelManager.GetCurrentLevel().lastTiming != 0)
        {
            timo.GetComponent<TimoOnPath>().move = true;

            // Only ids 2, 3, 7 and 8 change the walking speed, and the other ids keep whatever
            // speed TimoOnPath already has.
            if(currentLevelId == 2 || currentLevelId == 7)
            {
                timo.GetComponent<TimoOnPath>().speed = 2;
            }
            else if (currentLevelId == 3 || currentLevelId == 8)
            {
                timo.GetComponent<TimoOnPath>().speed = 4;
            }

            this.Invoke("PlayNextLevel", 3.5f);
        }
        else
        {
            this.Invoke("PlayFirstLevel", 1f);
        }
            
        /*Show the time*/
        for (int i = 0; i < 5; i++)
        {
            // Row i+1 of the time attack UI shows level i+5 when the difficulty is 1 and level i
            // otherwise, so row 1 shows level 5 or level 0. A time is written only for levels with
            // a nonzero lastTiming.
            if(PlayerPrefs.GetInt("timeAttackDifficulty") == 1)
            {
                timeAttackUI.transform.Find("Level" + (i + 1) + "TATxt").GetComponent<Text>().text = levelManager.GetLevelById(i + 5).levelName;

                if (levelManager.GetLevelById(i + 5).lastTiming != 0)
                {
                    timeAttackUI.transform.Find("Level" + (i + 1) + "TATime").GetComponent<Text>().text = StringTools.GetStringForTiming(levelManager.GetLevelById(i + 5).lastTiming);
                }
            }
            else
            {
                timeAttackUI.transform.Find("Level" + (i + 1) + "TATxt").GetComponent<Text>().text = levelManager.GetLevelById(i).levelName;

                if (levelManager.GetLevelById(i).lastTiming != 0)
                {
                    timeAttackUI.transform.Find("Level" + (i + 1) + "TATime").GetComponent<Text>().text = StringTools.GetStringForTiming(levelManager.GetLevelById(i).lastTiming);
                }
            }


        }
    }

    private void updateTimeAttack()
    {
        // Each frame of time attack the camera is sent to Timo's position, so the view follows him
        // along the path.
        camController.GetComponent<LevelMapCamera>().MoveTo(timo.transform.position);
    }

    /*Open the panel with informations about the level, linked by levelId*/
    public void OpenLevelPanel(int id, Transform transform)
    {
        // The call is ignored for locked levels and while a panel is already open, so a second
        // click cannot retarget the open panel.
        if (levelManager.GetLevelById(id).available && !levelPanel.activeSelf)
        {
            currentLevelId = id;

            // Timo is placed as in placeTimo for ids 0 to 8. For id 9 he goes to the end of path
            // 3.
            if (currentLevelId > 4 && currentLevelId < 9)
            {
                timo.GetComponent<TimoOnPath>().ChangePosition(pathsGroup[currentLevelId - 5]);
            }
            else if (currentLevelId < 4)
            {
                timo.GetComponent<TimoOnPath>().ChangePosition(pathsGroup[currentLevelId]);
            }
            else if (currentLevelId == 4)
            {
                timo.GetComponent<TimoOnPath>().ChangePosition(pathsGroup[3]);
                timo.GetComponent<TimoOnPath>().GoEndOfPath();
            }
            else if (currentLevelId == 9)
            {
                timo.GetComponent<TimoOnPath>().ChangePosition(pathsGroup[3]);
                timo.GetComponent<TimoOnPath>().GoEndOfPath();
            }
            levelPanel.SetActive(true);
            levelPanel.GetComponent<LevelPanel>().RedrawPanel(levelManager.GetLevelById(currentLevelId));
            settingsBtn.SetActive(false);
            // The transform parameter hides the component's own transform and belongs to the
            // clicked button. The camera moves to that x with y and z at 0, then is locked until
            // CloseLevelPanel.
            camController.GetComponent<LevelMapCamera>().MoveTo(new Vector3(transform.position.x, 0 ,0));
            camController.GetComponent<LevelMapCamera>().LockMove();

            this.GetComponent<AudioSource>().PlayOneShot(paperSound);
        }
    }

    /*Close the panel*/
    public void CloseLevelPanel()
    {
        levelPanel.SetActive(false);
        settingsBtn.SetActive(true);

        // Closing the panel unlocks the camera but keeps currentLevelId, so PlayLevel still refers
        // to the last opened level.
        camController.GetComponent<LevelMapCamera>().UnlockMove();

        this.GetComponent<AudioSource>().PlayOneShot(paperSound);
    }

    public void BackToMenu()
    {
        SceneManager.LoadScene("Menu");
    }


    /*Load the level*/
    public void PlayLevel()
    {
        loadingScreen.SetActive(true);
        // The LevelManager selection changes only here, so opening a panel alone does not change
        // the selected level.
        levelManager.SelectLevel(currentLevelId);

        // lastTiming is reset to 0 before the gameplay scene loads, and initTimeAttack reads a
        // zero lastTiming as no recorded time.
        levelManager.GetCurrentLevel().lastTiming = 0;

        SceneManager.LoadScene("Gameplay2");
    }

    private void playHiddenLevel()
    {
        // Selects level 10, which setMapPosition shows on the normal map, and loads the same
        // gameplay scene as PlayLevel.
        levelManager.SelectLevel(10);

        SceneManager.LoadScene("Gameplay2");
    }

    public void GoToHCMode()
    {
        // Stops the map music, fires the "hardcore" transition and centres the camera. hcMapBtn
        // stays hidden until StopAnimatorFromHC shows it again.
        this.transform.Find("Main Camera").GetComponent<AudioSource>().Stop();

        transform.GetComponent<Animator>().enabled = true;
        transform.GetComponent<Animator>().SetTrigger("hardcore");
        camController.GetComponent<LevelMapCamera>().MoveToCenter();

        hcMapBtn.SetActive(false);

        this.GetComponent<AudioSource>().clip = hcMapSound;
        this.GetComponent<AudioSource>().PlayDelayed(0.3f);

        // On the first visit the welcome line plays after 2 s and the music waits 14 s. Later
        // visits start the music after 2 s, and the flag lives in SaveGame, or in PlayerPrefs on
        // WebGL.
        if (Application.platform != RuntimePlatform.WebGLPlayer)
        {
            if (SaveGame.Load<int>("HCWelcome") == 0)
            {
                this.Invoke("PlayHCWelcome", 2);
                SaveGame.Save<int>("HCWelcome", 1);
                this.transform.Find("Main Camera").GetComponent<AudioSource>().PlayDelayed(14);
            }
            else
            {
                this.transform.Find("Main Camera").GetComponent<AudioSource>().PlayDelayed(2);
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("HCWelcome") == 0)
            {
                this.Invoke("PlayHCWelcome", 2);
                PlayerPrefs.SetInt("HCWelcome", 1);
                this.transform.Find("Main Camera").GetComponent<AudioSource>().PlayDelayed(14);
            }
            else
            {
                this.transform.Find("Main Camera").GetComponent<AudioSource>().PlayDelayed(2);
            }
        }
    }

    public void PlayHCWelcome()
    {
        this.GetComponent<AudioSource>().PlayOneShot(hcWelcomeSound);
        // The subtitle object is activated together with the voice line so that updateSub starts
        // feeding it time.
        hcWelcomeSub.SetActive(true);
    }

    public void GoToNormalMode()
    {
        // Works like GoToHCMode with the "normal" trigger, a one-shot sound and music 3 s later,
        // but has no first-visit line.
        this.transform.Find("Main Camera").GetComponent<AudioSource>().Stop();

        transform.GetComponent<Animator>().enabled = true;
        transform.GetComponent<Animator>().SetTrigger("normal");
        camController.GetComponent<LevelMapCamera>().MoveToCenter();

        normalMapBtn.SetActive(false);

        this.GetComponent<AudioSource>().PlayOneShot(normalMapSound);
        this.transform.Find("Main Camera").GetComponent<AudioSource>().PlayDelayed(3);
    }

    public void StopAnimatorFromHC()
    {
        // Turns the Animator back off and shows again the button that GoToHCMode hid.
        transform.GetComponent<Animator>().enabled = false;
        hcMapBtn.SetActive(true);
    }

    public void StopAnimatorFromNormal()
    {
        transform.GetComponent<Animator>().enabled = false;
        normalMapBtn.SetActive(true);
    }

    private void FollowPath(AnimatedTimo timo, BezierScript bezierPath)
    {
        /*BEZIER CURVE*/
        Vector2 point1 = bezierPath.transform.Find("Point1").transform.position;
        Vector2 point2 = bezierPath.transform.Find("Point2").transform.position;
        Vector2 point3 = bezierPath.transform.Find("Point3").transform.position;
        Vector2 point4 = bezierPath.transform.Find("Point4").transform.position;

        float t = timo.time;

        // Cubic Bezier through the children Point1 to Point4 at t = timo.time. At t=0 the result
        // is Point1, at t=1 it is Point4, and at t=0.5 it is (Point1 + 3·Point2 + 3·Point3 +
        // Point4)/8. The result moves timoHead.
        Vector2 finalPoint = Mathf.Pow(1 - t, 3) * point1 + (3 * Mathf.Pow(1 - t, 2) * t * point2) + (3 * (1 - t) * Mathf.Pow(t, 2) * point3) + Mathf.Pow(t, 3) * point4;
        timo.timoHead.transform.position = finalPoint;
    }

    void PlayFirstLevel()
    {
        PlayLevel();
    }

    void PlayNextLevel()
    {
        // Moves one id past the current level, so after level 2 it loads level 3.
        currentLevelId = levelManager.GetCurrentLevel().id + 1;

        PlayLevel();
    }


    /**MAPUI*/
    public void HCButtonBreathe()
    {
        // These four methods only set the "breathe" or "stop" trigger on the Animator of the
        // matching map button.
        hcMapBtn.GetComponent<Animator>().SetTrigger("breathe");
    }

    public void HCButtonStop()
    {
        hcMapBtn.GetComponent<Animator>().SetTrigger("stop");
    }

    public void NormalButtonBreathe()
    {
        normalMapBtn.GetComponent<Animator>().SetTrigger("breathe");
    }

    public void NormalButtonStop()
    {
        normalMapBtn.GetComponent<Animator>().SetTrigger("stop");
    }

    public void OpenStreamerScreen()
    {
        // While the streamer screen is active, getInput ignores Escape and Backspace.
        streamerScreen.SetActive(true);
        this.GetComponent<AudioSource>().PlayOneShot(paperSound);
    }
}
