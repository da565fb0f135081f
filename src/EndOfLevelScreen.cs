/*
 * Runs the end-of-level result screen. Victory or Lose sets the title and buttons, then fills one
 * of three panels from the level record and the GameController: time attack, a normal level, or
 * infinity when LevelManager has no current level. The victory flag set there then gates
 * continuing, the Return key and the timing reset in Replay. Ranking comes from a web request
 * started by CloseStartingScreen. The rank and the player's stats are handed to LeaderboardScreen,
 * whose tab GoToLeaderboard opens after setting its level id and mode. Quit, Replay and
 * ContinueBtn leave by loading a scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndOfLevelScreen : MonoBehaviour
{
    [SerializeField]
    private GameObject titleWin;
    [SerializeField]
    private GameObject titleLose;
    [SerializeField]
    private Text threshold1;
    [SerializeField]
    private Text threshold2;
    [SerializeField]
    private Text threshold3;
    [SerializeField]
    private GameObject star1;
    [SerializeField]
    private GameObject star2;
    [SerializeField]
    private GameObject star3;
    [SerializeField]
    private Text score;
    [SerializeField]
    private Text highscore;
    [SerializeField]
    private GameObject scoreRecord;
    [SerializeField]
    private GameObject infinityScoreRecord;
    [SerializeField]
    private GameObject normalMode;
    [SerializeField]
    private GameObject timeAttackMode;
    [SerializeField]
    private GameObject infinityMode;
    [SerializeField]
    private Text trophy;
    [SerializeField]
    private Text timort;
    [SerializeField]
    private GameObject streamerScreen;
    [SerializeField]
    private GameObject streamerRankAddBtn;
    [SerializeField]
    private GameObject streamerRankValue;
    [SerializeField]
    private GameObject mainPanel;
    [SerializeField]
    private GameObject leaderboards;
    [SerializeField]
    private GameObject mainPanelBtn;
    [SerializeField]
    private GameObject leaderboardsBtn;
    [SerializeField]
    private GameObject returnBtn;
    [SerializeField]
    private GameObject replayBtn;
    [SerializeField]
    private GameObject continueBtn;
    [SerializeField]
    private GameObject levelManagerObj;
    /// <summary>
    /// Cached in Awake; throughout this class a null current level from it means infinity mode.
    /// </summary>
    private LevelManager levelManager;
    [SerializeField]
    private GameObject game;
    [SerializeField]
    private GameObject loadingScreen;


    /// <summary>
    /// Set only by Victory and never cleared here; ContinueBtn, the Return key and Replay's timing
    /// reset all depend on it.
    /// </summary>
    private bool victory;


    /// <summary>
    /// Caches the LevelManager before any Update runs, since the key handlers and result methods
    /// read it.
    /// </summary>
    void Awake()
    {
        this.levelManager = this.levelManagerObj.GetComponent<LevelManager>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Keys are polled every frame while this object is active; Backspace replays whether the
        // run was won or lost, while Return continues only after a victory.
        if (Input.GetKeyUp(KeyCode.Backspace))
        {
            this.Replay();
        }

        if (Input.GetKeyUp(KeyCode.Return) && this.victory)
        {
            this.ContinueBtn();
        }

        // Escape first closes the streamer screen if it is open, so one press never both closes it
        // and quits.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(this.streamerScreen.activeSelf)
            {
                this.streamerScreen.SetActive(false);
            } else {
                this.Quit();
            }
            
        }

        // Arrow keys switch tabs; each Right press runs GoToLeaderboard again, which re-sends the
        // level id and mode before showing the world tab.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            this.GoToMainScreen();
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            this.GoToLeaderboard();
        }
    }

    public void Quit()
    {
        // The loading screen is activated before the scene load is requested. The level map is the
        // target only when a level record exists outside time attack; infinity runs (no current
        // level) and time attack go to the menu.
        this.loadingScreen.SetActive(true);
        if (this.levelManager.GetCurrentLevel() != null && this.game.GetComponent<GameController>().gameMode != GameController.GameMode.TIME_ATTACK)
        {
            SceneManager.LoadScene("LevelMap");
        }
        else
        {
            SceneManager.LoadScene("Menu");
        }
    }

    public void ContinueBtn()
    {
        // Does nothing after a loss, so neither the button nor the Return key can leave the screen
        // that way.
        if (this.victory)
        {
            bool creditScreen = false;
            bool fireworkScreen = false;

            // A next level with id 5 is the only case that can route to the Credits scene; any
            // other next level, or none, ends on LevelMap in both modes.
            LevelObject nextLevel = this.levelManager.GetNextLevel();

            if (nextLevel != null && nextLevel.id == 5)
            {
                // Time attack goes to Credits here every time and never reads or writes the stored
                // flag; other modes show credits only while the flag reads 0.
                if (this.game.GetComponent<GameController>().gameMode == GameController.GameMode.TIME_ATTACK)
                {
                    fireworkScreen = true;
                }
                else if (Application.platform != RuntimePlatform.WebGLPlayer)
                {
                    // The flag lives in SaveGameFree storage off WebGL and in PlayerPrefs on
                    // WebGL; PlayerPrefs.GetInt returns 0 for a missing key, so a fresh WebGL
                    // player counts as not yet shown.
                    if (BayatGames.SaveGameFree.SaveGame.Load<int>("CreditsScreen") == 0)
                    {
                        creditScreen = true;
                    }
                }
                else if (PlayerPrefs.GetInt("CreditsScreen") == 0)
                {
                    creditScreen = true;
                }
            }

            if (this.game.GetComponent<GameController>().gameMode == GameController.GameMode.TIME_ATTACK)
            {
                if (fireworkScreen)
                {
                    SceneManager.LoadScene("Credits");
                }
                else
                {
                    SceneManager.LoadScene("LevelMap");
                }
            }
            else
            {
                // The flag is written as 1 before Credits loads, so the next qualifying win goes
                // to LevelMap. Example: the first win whose next level has id 5 reads 0, saves 1
                // and shows credits; winning that level again reads 1 and opens the map.
                if (creditScreen)
                {
                    if (Application.platform != RuntimePlatform.WebGLPlayer)
                    {
                        BayatGames.SaveGameFree.SaveGame.Save<int>("CreditsScreen", 1);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("CreditsScreen", 1);
                    }

                    SceneManager.LoadScene("Credits");
                }
                else
                {
                    SceneManager.LoadScene("LevelMap");
                }
            }
        }
    }

    public void Replay()
    {
        // Replay reloads the gameplay scene whatever the mode, and a loss can trigger it with
        // Backspace. A time-attack replay goes on from the saved time of a lost run, but a
        // finished run is over, so its time is cleared first.
        if (this.victory)
        {
            this.levelManager.GetCurrentLevel().lastTiming = 0;
        }
        SceneManager.LoadScene("Gameplay2");
    }

    public void Victory()
    {
        // titleWin must be active before checkModeAndUpdate runs, because updateContent lights
        // stars only while titleWin is active; hiding return and replay leaves continue as the
        // only button.
        this.victory = true;
        this.titleWin.SetActive(true);
        this.returnBtn.SetActive(false);
        this.replayBtn.SetActive(false);
        this.checkModeAndUpdate();
    }

    public void Lose()
    {
        // Continue is hidden and victory stays false, so nothing on this screen can advance to the
        // next level after a loss.
        this.titleLose.SetActive(true);
        this.continueBtn.SetActive(false);
        this.checkModeAndUpdate();
    }

    /// <summary>
    /// Time attack is tested first, so a time-attack run takes that panel whatever the level
    /// record; otherwise a null level selects the infinity panel and a real level the normal one.
    /// Exactly one of the three panels ends up active.
    /// </summary>
    private void checkModeAndUpdate()
    {

        if (this.game.GetComponent<GameController>().gameMode == GameController.GameMode.TIME_ATTACK)
        {
            this.timeAttackMode.SetActive(true);
            this.normalMode.SetActive(false);
            this.infinityMode.SetActive(false);
            this.updateTAContent();
        }
        else if (this.levelManager.GetCurrentLevel() == null)
        {
            this.timeAttackMode.SetActive(false);
            this.normalMode.SetActive(false);
            this.infinityMode.SetActive(true);
            this.updateContent();
        }
        else
        {
            this.timeAttackMode.SetActive(false);
            this.normalMode.SetActive(true);
            this.infinityMode.SetActive(false);
            this.updateContent();
        }
    }

    private void updateContent()
    {

        LevelObject lvl = this.levelManager.GetCurrentLevel();

        // Passes the player's own stats to LeaderboardScreen for its fallback rank row; infinity
        // has no best timing, so bestTiming keeps whatever value it had.
        if (lvl != null)
        {
            this.leaderboards.GetComponent<LeaderboardScreen>().highscore = lvl.highscore;
            this.leaderboards.GetComponent<LeaderboardScreen>().bestTiming = lvl.bestTiming;
            this.leaderboards.GetComponent<LeaderboardScreen>().tryCount = lvl.tryCount;
        } else
        {
            this.leaderboards.GetComponent<LeaderboardScreen>().highscore = this.levelManager.infinityHighscore;
            
            this.leaderboards.GetComponent<LeaderboardScreen>().tryCount = this.levelManager.infinityTryCount;
        }

        if (lvl != null)
        {
            threshold1.text = lvl.star1.ToString();
            threshold2.text = lvl.star2.ToString();
            threshold3.text = lvl.star3.ToString();
            
            // Each star needs the last score strictly above its threshold and a visible win title.
            // Example: with star1 at 1000, a winning score of 1000 leaves it dark and 1001 lights
            // it; the three checks are independent of one another.
            if (lvl.lastscore > lvl.star1 && this.titleWin.activeSelf)
            {
                star1.SetActive(true);
            }
            else
            {
                star1.SetActive(false);
            }

            if (lvl.lastscore > lvl.star2 && this.titleWin.activeSelf)
            {
                star2.SetActive(true);
            }
            else
            {
                star2.SetActive(false);
            }

            if (lvl.lastscore > lvl.star3 && this.titleWin.activeSelf)
            {
                star3.SetActive(true);
            }
            else
            {
                star3.SetActive(false);
            }

            score.text = lvl.lastscore.ToString();
            highscore.text = lvl.highscore.ToString();
            trophy.text = lvl.successCount.ToString();
            // Failures are tries minus successes, so 7 tries with 3 successes shows 4.
            timort.text = (lvl.tryCount - lvl.successCount).ToString();


            GameController game = this.game.GetComponent<GameController>();
            // Children are found by name under Panel/NormalMode; Transform.Find returns null for a
            // missing name, so renaming these objects in the scene makes this throw.
            Transform normalModePanel = transform.Find("Panel").Find("NormalMode");
            normalModePanel.Find("NuggetsValue").GetComponent<Text>().text = game.nuggets.ToString();
            normalModePanel.Find("BlueJewelValue").GetComponent<Text>().text = game.blueJewels.ToString()+"/"+game.blueJewelsTotal.ToString();
            if (game.goldenTimoAvailable)
            {
                normalModePanel.Find("PowerUsedValue").GetComponent<Text>().text = "0";
            }
            else
            {
                normalModePanel.Find("PowerUsedValue").GetComponent<Text>().text = "1";
            }
            normalModePanel.Find("MultiMaxValue").GetComponent<Text>().text = "x"+game.multiMax.ToString();

            // Uses >=, so equalling the stored highscore also shows the record badge: a lastscore
            // of 500 against a highscore of 500 counts as a record.
            if (lvl.lastscore >= lvl.highscore)
            {
                this.scoreRecord.SetActive(true);
            }
        } else
        {
            
            // Infinity stats come from LevelManager's own fields rather than a level record. The
            // same >= rule picks the record badge, which is switched off explicitly otherwise.
            this.infinityMode.transform.Find("CurrentScoreValue").GetComponent<Text>().text = this.levelManager.infinityLastscore.ToString();
            this.infinityMode.transform.Find("BestScoreValue").GetComponent<Text>().text = this.levelManager.infinityHighscore.ToString();
            if (this.levelManager.infinityLastscore >= this.levelManager.infinityHighscore)
            {
                this.infinityScoreRecord.SetActive(true);
            }
            else
            {
                this.infinityScoreRecord.SetActive(false);
            }

            // Trophy and Timort are hidden because no success or failure count is read for
            // infinity.
            this.mainPanel.transform.Find("Trophy").gameObject.SetActive(false);
            this.mainPanel.transform.Find("Timort").gameObject.SetActive(false);
        }
    }

    private void updateTAContent()
    {
        // Needs a current level; with none, the first GetCurrentLevel dereference throws.
        Transform timeAttackPanel = transform.Find("Panel").Find("TimeAttackMode");
        timeAttackPanel.Find("CurrentTimeValue").GetComponent<Text>().text = this.levelManager.GetCurrentLevel().lastTiming.GetStringForTiming();
        timeAttackPanel.Find("ScoreValue").GetComponent<Text>().text = this.levelManager.GetCurrentLevel().lastscore.ToString();
        timeAttackPanel.Find("CurrentMalusTimeValue").GetComponent<Text>().text = "+ "+this.game.GetComponent<GameController>().malusTime.ToString()+"\"";
        // The bonus is the last score divided by 1000 and is subtracted, so the total is last
        // timing plus malus minus bonus. Example: timing 90, malus 5 and score 2500 give a bonus
        // of 2.5 and a total of 92.5.
        float bonusTime = this.levelManager.GetCurrentLevel().lastscore / 1000.0f;
        timeAttackPanel.Find("CurrentBonusTimeValue").GetComponent<Text>().text = "- " + bonusTime.GetStringForSecondTiming();
        float totalTime = this.levelManager.GetCurrentLevel().lastTiming + this.game.GetComponent<GameController>().malusTime - bonusTime;
        timeAttackPanel.Find("CurrentTotalTimeValue").GetComponent<Text>().text = totalTime.GetStringForTiming();
        timeAttackPanel.Find("BestTimeValue").GetComponent<Text>().text = this.levelManager.GetCurrentLevel().bestTiming.GetStringForTiming();
    }

    IEnumerator RefreshRanking()
    {
        // Nothing is requested without a current level, so infinity runs never fetch a rank and
        // the world rank text keeps its scene value.
        LevelObject level = this.levelManager.GetCurrentLevel();
        if (level != null)
        {
            UnityWebRequest www;
            if (this.game.GetComponent<GameController>().gameMode == GameController.GameMode.TIME_ATTACK)
            {
                www = WebCalls.GetRankingRequestTA(level);
            }
            else
            {
                www = WebCalls.GetRankingRequest(level);
            }
            yield return www.SendWebRequest();

            // Only a 200 response parses a Rank, updates both rank texts and closes the streamer
            // screen; any other code is just logged, and the request is disposed on both paths.
            if (www.responseCode == 200)
            {
                Rank obj = JsonUtility.FromJson<Rank>(www.downloadHandler.text);
                this.UpdateRanking(obj);
                this.streamerScreen.SetActive(false);

            } else
            {
                Debug.LogError(www.responseCode);
            }
            www.Dispose();
        }
    }

    public void UpdateRanking(Rank rank)
    {
        transform.Find("Panel").Find("WorldRankValue").GetComponent<Text>().text = rank.rank.ToString() + "/" + rank.total.ToString();
        // A totalByStreamer of -1 marks no community, so the add button replaces the community
        // rank. Example: rank 12 of 340 shows as 12/340.
        if (rank.totalByStreamer == -1)
        {
            this.streamerRankValue.SetActive(false);
            this.streamerRankAddBtn.SetActive(true);
        }
        else
        {
            this.streamerRankAddBtn.SetActive(false);
            this.streamerRankValue.SetActive(true);
            this.streamerRankValue.GetComponent<Text>().text = rank.rankByStreamer.ToString() + "/" + rank.totalByStreamer.ToString();
        }
        
        // Stored on LeaderboardScreen so its fallback rows can show rank and rankByStreamer when
        // the player is missing from a fetched list.
        this.leaderboards.GetComponent<LeaderboardScreen>().rank = rank;
    }

    private string getBestScore()
    {
        return "0";
    }

    public void OpenStreamerScreen()
    {
        this.streamerScreen.SetActive(true);
    }

    /// <summary>
    /// With the main panel shown, the world rank is fetched again; with the leaderboard shown, the
    /// community tab is re-entered, which fetches only if that list was never loaded.
    /// </summary>
    public void CloseStartingScreen()
    {
        if (this.mainPanel.activeSelf)
        {
            StartCoroutine(this.RefreshRanking());
        } else if(this.leaderboards.activeSelf)
        {
            this.leaderboards.GetComponent<LeaderboardScreen>().SwitchToCommu();
        }
    }

    public void GoToLeaderboard()
    {
        // levelId (-1 for infinity) and isTA must be set before SwitchToWorld, because its first
        // fetch reads both to choose the endpoint and the result is then cached. isTA is only ever
        // set to true here.
        this.mainPanelBtn.SetActive(true);
        this.leaderboardsBtn.SetActive(false);
        this.mainPanel.SetActive(false);
        this.leaderboards.SetActive(true);
        if (this.levelManager.GetCurrentLevel() != null)
        {
            this.leaderboards.GetComponent<LeaderboardScreen>().levelId = this.levelManager.GetCurrentLevel().id;
        }
        else
        {
            this.leaderboards.GetComponent<LeaderboardScreen>().levelId = -1;
        }
        if (this.game.GetComponent<GameController>().gameMode == GameController.GameMode.TIME_ATTACK)
        {
            Debug.Log("OUI");
            this.leaderboards.GetComponent<LeaderboardScreen>().isTA = true;
        }
        this.leaderboards.GetComponent<LeaderboardScreen>().SwitchToWorld();
    }

    public void GoToMainScreen()
    {
        // Only toggles visibility; the rows and cached lists stay on LeaderboardScreen, so
        // reopening a loaded tab does not fetch again.
        this.mainPanel.SetActive(true);
        this.leaderboards.SetActive(false);
        this.mainPanelBtn.SetActive(false);
        this.leaderboardsBtn.SetActive(true);
    }
}
