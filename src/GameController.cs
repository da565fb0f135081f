/*
 * Runs one play session. On start it picks the music, sets the runner's speed from the track
 * tempo, counts and reports the try, and arms timed voice lines and a repeating malus cycle.
 * Pickup and collision handlers called from gameplay objects change lives, points, the score
 * multiplier and speed, and drive the UI, sounds and the divinity character. A hit opens a short
 * invincible window. Zero lives or FinishLine ends the level: scores and timings are saved, the
 * result is posted unless the run came from the editor, and the end panel opens two seconds later.
 * Much of the timing uses Invoke with method names as strings, so those names must keep matching
 * the methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Cleared on each hit and set back one second later by endOfInvincibility; while false,
    /// loseLife ignores all damage.
    /// </summary>
    private bool canBeHurt = true;
    [SerializeField] private Camera cam;
    [SerializeField] private Canvas canvas;
    private UIController mainUI;
    [SerializeField] private SoundManager soundManager;
    [SerializeField] private GameObject levelGenerator;
    [SerializeField] private GameObject levelManagerObject;
    private LevelManager levelManager;
    private AudioSource audioSource;
    [SerializeField] private AudioClip hitSound;
    [SerializeField] private AudioClip[] coinSounds;
    [SerializeField] private GameObject startLevel;
    private AudioSource mainMusic;
    [SerializeField] private AudioClip failLevelSound;
    [SerializeField] private AudioClip redJewelSound;
    [SerializeField] private AudioClip greenJewelSound;
    [SerializeField] private AudioClip blueJewelSound;
    [SerializeField] private AudioClip[] snakeSounds;
    [SerializeField] private AudioClip yellowJewelReady;
    [SerializeField] private AudioClip yellowJewelNotReady;
    private SubtitilesManager subtitilesManager;
    [SerializeField] private VoiceDialog genBigz;
    [SerializeField] private VoiceDialog genTom;
    [SerializeField] private VoiceDialog genGhis;
    [SerializeField] private VoiceDialog genJean;
    [SerializeField] private VoiceDialog genMax;
    [SerializeField] private string genStringTable;
    [SerializeField] private GameObject globalVolume;
    [SerializeField] private GameObject effectVolume;

    /// <summary>
    /// Running score. Crossing 500 readies the yellow jewel, and set thresholds above that bring in
    /// divinity voice lines.
    /// </summary>
    private int points;
    /// <summary>
    /// Multiplier applied to every point gain. It starts at 1, rises by one per green jewel and
    /// drops back to 1 on a hit or a wrong-coloured wall.
    /// </summary>
    private int pointsCoef;
    private int counterPoints;

    /// <summary>
    /// Moves in 0.1 steps together with the music pitch and scales the clock that feeds the
    /// subtitle timeline.
    /// </summary>
    private float gameSpeed;
    /// <summary>
    /// Accumulator for the subtitle tick. A negative value means the tick is not running, which
    /// holds from Awake until StartLevelMusic sets it to 0.
    /// </summary>
    private float timePassed;
    /// <summary>
    /// Offset added to Time.timeSinceLevelLoad for the shown and saved level time; only time attack
    /// sets it, from the level's saved lastTiming.
    /// </summary>
    private float realTimePassed;

    /// <summary>
    /// Counts hits taken this run, shown by the UI as malus time.
    /// </summary>
    public int malusTime;

    [SerializeField] private int lifes;

    private bool endOfLevel;
    private bool paused;
    private bool levelSuccess;

    /// <summary>
    /// Time.time of the latest golden start or refresh, read by endGoldenTimo to ignore stale
    /// scheduled ends.
    /// </summary>
    private float lastGoldenTimo;
    
    public bool goldenTimoAvailable = true;
    [SerializeField] private GameObject yellowJewel;
    [SerializeField] private GameObject yellowJewelBroken;

    private bool tutorialLevel;

    [SerializeField] private GameObject timoObj;
    private TimoController timo;

    [SerializeField] private GameObject divinityObj;
    private DivinityController divinity;
    private int[] collectedColors;

    private GameDifficulty difficulty;

    private DeathReason deathReason;

    public GameMode gameMode = GameMode.NORMAL;
    private int levelLength;
    /// <summary>
    /// Malus ids this run may draw from: 1 fog, 2 slow, 3 confusion, as TriggerMalus dispatches
    /// them.
    /// </summary>
    private List<int> possibleMalus;
    public int nuggets;
    public int blueJewels;
    public int blueJewelsTotal;
    /// <summary>
    /// Highest multiplier reached this run; starts at 1.
    /// </summary>
    public int multiMax;

    private bool isInfinityMode;

    /// <summary>
    /// Cause of the latest damage, set by each damage handler before loseLife and sent with
    /// end-of-level analytics; KillTimo records NOTHING.
    /// </summary>
    private enum DeathReason
    {
        NOTHING,
        OBSTACLE,
        COLOR,
        DESTRUCTIBLE
    }

    /// <summary>
    /// Levels play at HARD, while infinity mode starts at EASY and climbs one step per
    /// IncreaseDifficulty call; randomizeMalus reads it to narrow the malus draw.
    /// </summary>
    private enum GameDifficulty
    {
        EASY,
        MEDIUM,
        HARD
    }
    
    public enum GameMode
    {
        NORMAL,
        TIME_ATTACK
    }

    /// <summary>
    /// Resolves component references and sets the run's starting values. The divinity gets its
    /// subtitle manager here and stays hidden until a malus, a voice line or the end of the level
    /// activates it.
    /// </summary>
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        levelManager = levelManagerObject.GetComponent<LevelManager>();
        timo = timoObj.GetComponent<TimoController>();
        mainUI = canvas.GetComponent<UIController>();
        divinity = divinityObj.GetComponent<DivinityController>();
        mainMusic = startLevel.GetComponent<AudioSource>();
        subtitilesManager = GetComponent<SubtitilesManager>();

        divinity.SetSubtitileManager(subtitilesManager);

        divinityObj.SetActive(false);

        points = 0;
        pointsCoef = 1;
        counterPoints = 0;

        gameSpeed = 1f;
        timePassed = -1f;
        realTimePassed = 0f;

        malusTime = 0;
        lastGoldenTimo = 0f;

        multiMax = 1;

        collectedColors = new int[3];
    }

    // Start is called before the first frame update
    void Start()
    {
        // Time scale is global and outlives scene loads, so this undoes a 0 that pauseGame may
        // have left from an earlier scene.
        Time.timeScale = 1f;

        this.possibleMalus = new List<int>();

        tutorialLevel = IsTutorialLevel();

        SoundManager.Music currentMusic;
        
        if (levelManager.GetCurrentLevel() != null)
        {
            difficulty = GameDifficulty.HARD;

            LevelObject level = levelManager.GetCurrentLevel();
            // Level length in world units: the slot count of the first pattern's top line times
            // the generator's slot size, so 200 slots of size 5 give 1000. sendAnalytics divides
            // by this value.
            this.levelLength = (int)(level.patterns[0].topLine.Count * levelGenerator.GetComponent<LevelGenerator>().GetSlotSize());

            // Each enabled malus flag adds its id to the pool; a level with none gets no malus
            // cycle.
            if (level.fogMalus)
            {
                this.possibleMalus.Add(1);
            }

            if (level.confusionMalus)
            {
                this.possibleMalus.Add(3);
            }
        
            if (level.slowMalus)
            {
                this.possibleMalus.Add(2);
            }

            // The tutorial level uses the narrated Tuto or TutoMobile track only until it has been
            // won once. Afterwards, and on every other level, leftover subtitles are cleared and
            // the plain track plays.
            if (tutorialLevel && level.successCount == 0){
                if (Application.isMobilePlatform)
                {
                    currentMusic = soundManager.GetMusic(level.musicTitle + "TutoMobile");
                }
                else
                {
                    currentMusic = soundManager.GetMusic(level.musicTitle + "Tuto");
                }
            }
            else {
                subtitilesManager.ClearSubtitles();
                currentMusic = soundManager.GetMusic(level.musicTitle);
            }

            string eventName = "level_start";
            // Declare a dictionary that will hold the parameters to be passed to the event
            var eventData = new Dictionary<string, object>();

            eventData.Add("level", level.id);
            
            Analytics.CustomEvent(eventName, eventData);

            // The try is counted and saved at the start, so runs left before the end still count.
            level.tryCount++;
            levelManager.SaveCurrentLevel();

            // Level 10 plays five voice lines with subtitles at fixed delays, from 122 to 156
            // seconds after start.
            if (level.id == 10){
                Invoke("playGenBigz", 122f);
                Invoke("playGenTom", 132f);
                Invoke("playGenGhis", 140f);
                Invoke("playGenJean", 148f);
                Invoke("playGenMax", 156f);
            }
        }
        else
        {
            // No current level means infinity mode: all three malus types, the easiest difficulty,
            // a looping track and a separate try counter.
            subtitilesManager.ClearSubtitles();
            this.isInfinityMode = true;
            levelManager.infinityTryCount++;
            this.difficulty = GameDifficulty.EASY;

            this.possibleMalus.Add(1);
            this.possibleMalus.Add(2);
            this.possibleMalus.Add(3);

            currentMusic = soundManager.GetMusic("Timo");

            string eventName = "level_start";
            // Declare a dictionary that will hold the parameters to be passed to the event
            var eventData = new Dictionary<string, object>();

            // -1 stands for infinity mode in analytics, here and in sendAnalytics.
            eventData.Add("level", -1);

            Analytics.CustomEvent(eventName, eventData);

            mainMusic.loop = true;
        }

        this.mainMusic.clip = currentMusic.audioClip;
        // Runner speed follows the tempo: bpm / 60 beats per second, times 1.28, times 4. At 120
        // bpm that is 2 * 1.28 * 4 = 10.24. A track without a bpm uses 2.56.
        if (currentMusic.bpm > 0)
        {
            timo.SetInitialSpeed(((currentMusic.bpm / 60) * 1.28f) * 4);
        }
        else
        {
            timo.SetInitialSpeed(2.56f);
        }

        // The cycle only starts when the pool has entries, because randomizeMalus indexes into it.
        if (this.possibleMalus.Count != 0)
        {
            scheduleNextMalus();
        }

        // Infinity mode has no level to time, so it stays normal under the time-attack preference.
        if (PlayerPrefs.GetInt("timeAttack") == 1 && levelManager.GetCurrentLevel() != null){
            this.gameMode = GameMode.TIME_ATTACK;
            mainUI.ShowLevelTime();
            // Time attack resumes the clock from the saved lastTiming, so the shown time covers
            // earlier runs too.
            this.realTimePassed = levelManager.GetCurrentLevel().lastTiming;
        }
        else {
            mainUI.HideTime();
        }

        this.blueJewelsTotal = levelGenerator.GetComponent<LevelGenerator>().GetBlueJewelCount();

        // The on-screen pause button is only for mobile. GameObject.Find returns only active
        // objects, so the button must be active in the scene for this lookup to succeed.
        if (!Application.isMobilePlatform)
        {
            GameObject.Find("MobilePauseButton").SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Escape only pauses, and not once the level has ended; resuming goes through
        // ContinueGame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!paused && !endOfLevel)
            {
                pauseGame();
            }
        }

        // The subtitle timeline and the shown time stop advancing once the level ends.
        if (!endOfLevel)
        {
            updateTimings();
        }
    }

    /// <summary>
    /// Adds game-speed-scaled frame time. Once more than 0.1 has built up, it hands that chunk to
    /// the subtitle timeline, refreshes the shown level time and restarts from 0. At gameSpeed 1.2
    /// and 60 fps each frame adds about 0.02, so a tick comes about every sixth frame.
    /// </summary>
    private void updateTimings()
    {
        if (timePassed >= 0)
        {
            timePassed += Time.deltaTime * gameSpeed;

            if (timePassed > .1f)
            {
                this.subtitilesManager.UpdateTimeline(timePassed);
                mainUI.ShowCurrentLevelTime(Time.timeSinceLevelLoad + this.realTimePassed);
                timePassed = 0;
            }
        }
    }

    /// <summary>
    /// One of five voice-line callbacks, reached only through the string-named Invoke calls in
    /// Start. Each plays its clip as a one-shot and shows its subtitle from genStringTable.
    /// </summary>
    private void playGenBigz(){
        this.audioSource.PlayOneShot(genBigz.audio);
        this.subtitilesManager.PlaySubtitle(this.genStringTable, this.genBigz.subtitle);
    }

    private void playGenTom(){
        this.audioSource.PlayOneShot(genTom.audio);
        this.subtitilesManager.PlaySubtitle(this.genStringTable, this.genTom.subtitle);
    }

    private void playGenGhis(){
        this.audioSource.PlayOneShot(genGhis.audio);
        this.subtitilesManager.PlaySubtitle(this.genStringTable, this.genGhis.subtitle);
    }

    private void playGenJean(){
        this.audioSource.PlayOneShot(genJean.audio);
        this.subtitilesManager.PlaySubtitle(this.genStringTable, this.genJean.subtitle);
    }

    private void playGenMax(){
        this.audioSource.PlayOneShot(genMax.audio);
        this.subtitilesManager.PlaySubtitle(this.genStringTable, this.genMax.subtitle);
    }

    /// <summary>
    /// Each step speeds up the runner and raises gameSpeed and music pitch by 0.1, so SpeedUp(2)
    /// from normal gives 1.2. SlowDown mirrors it step for step, and NormalSpeed snaps all three
    /// back.
    /// </summary>
    public void SpeedUp(int count)
    {
        for (int i = 0; i < count; i++)
        {
            timo.Speed();
            gameSpeed += 0.1f;
            mainMusic.pitch += 0.1f;
        }
    }

    public void SlowDown(int count)
    {
        for (int i = 0; i < count; i++)
        {
            timo.Slow();
            gameSpeed -= 0.1f;
            mainMusic.pitch -= 0.1f;
        }
    }

    public void NormalSpeed()
    {
        timo.NormalSpeed();
        mainMusic.pitch = 1f;
        gameSpeed = 1f;
    }

    /// <summary>
    /// Acts only while vulnerable and with lives left. It subtracts lifeNumber, increments
    /// malusTime, resets the multiplier and speed, plays hit feedback, checks for death, then opens
    /// a one-second invincible window. With 3 lives a single hit leaves 2. KillTimo passes the
    /// whole count, so lives land exactly on 0, the value checkIfDead tests.
    /// </summary>
    private void loseLife(int lifeNumber)
    {
        if (canBeHurt)
        {
            if (lifes > 0)
            {
                this.lifes -= lifeNumber;

                this.canBeHurt = false;
                this.malusTime++;
                mainUI.LoseLife(this.lifes);
                mainUI.ShowCurrentLevelMalusTime(this.malusTime);
                this.audioSource.PlayOneShot(this.hitSound);
                this.timo.Hurt();
                this.cam.GetComponent<Animator>().SetTrigger("shake");

                decreasePointsCoef();

                NormalSpeed();

                this.checkIfDead();

                Invoke("endOfInvincibility", 1f);

                this.effectVolume.GetComponent<Animator>().SetTrigger("hit");
            }
        }
    }

    private void endOfInvincibility()
    {
        this.canBeHurt = true;
    }

    /// <summary>
    /// Lives cap at 3, and the UI receives the count after the increment.
    /// </summary>
    private void gainLife()
    {
        if (this.lifes < 3)
        {
            this.mainUI.AddLife(++this.lifes);
        }
    }

    private void decreasePointsCoef()
    {
        this.pointsCoef = 1;
        this.mainUI.HidePointsBonus();
    }

    /// <summary>
    /// Raises the multiplier by one per call, with no cap in this method, and records the peak in
    /// multiMax.
    /// </summary>
    private void increasePointsCoef()
    {
        this.pointsCoef++;
        mainUI.ShowPointsBonus(this.pointsCoef);
        if (this.pointsCoef > this.multiMax)
        {
            this.multiMax = this.pointsCoef;
        }
    }

    /// <summary>
    /// Worth 100 per multiplier step, so 300 at a multiplier of 3.
    /// </summary>
    private void jackpot()
    {
        addPoints(100 * this.pointsCoef);
    }

    /// <summary>
    /// A threshold counts as crossed when the score was below it before this gain and reaches it
    /// after. Only the first matching branch runs, so one gain spanning two thresholds announces
    /// just the lower one; 480 + 30 crosses 500 and readies the yellow jewel if it is still
    /// available. The 5000 to 40000 branches need infinity mode, while the 50000 branch has no mode
    /// check.
    /// </summary>
    private void addPoints(int addedPoints)
    {
        if (this.points < 500 && this.points + addedPoints >= 500 && this.goldenTimoAvailable)
        {
            this.audioSource.PlayOneShot(yellowJewelReady);
            yellowJewel.GetComponent<Animator>().SetTrigger("ready");
        }
        else if ((this.points < 5000 && this.points + addedPoints >= 5000) && this.isInfinityMode)
        {
            this.divinityObj.SetActive(true);
            this.divinity.PlayPointsVoice(5000);
        }
        else if ((this.points < 10000 && this.points + addedPoints >= 10000) && this.isInfinityMode)
        {
            this.divinityObj.SetActive(true);
            this.divinity.PlayPointsVoice(10000);
        }
        else if ((this.points < 20000 && this.points + addedPoints >= 20000) && this.isInfinityMode)
        {
            this.divinityObj.SetActive(true);
            this.divinity.PlayPointsVoice(20000);
        }
        else if ((this.points < 30000 && this.points + addedPoints >= 30000) && this.isInfinityMode)
        {
            this.divinityObj.SetActive(true);
            this.divinity.PlayPointsVoice(30000);
        }
        else if ((this.points < 40000 && this.points + addedPoints >= 40000) && this.isInfinityMode)
        {
            this.divinityObj.SetActive(true);
            this.divinity.PlayPointsVoice(40000);
        }
        else if ((this.points < 50000 && this.points + addedPoints >= 50000))
        {
            this.divinityObj.SetActive(true);
            this.divinity.PlayPointsVoice(50000);
        }

        this.points += addedPoints;
        this.mainUI.SetPoints(this.points);
    }

    /// <summary>
    /// The deduction is the fixed 500 in the body, shown to the player as -500.
    /// </summary>
    private void losePoints(int lostPoints)
    {
        this.points -= 500;
        this.mainUI.SetPoints(this.points);
        this.mainUI.ShowPointsLost(-500);
    }

    /// <summary>
    /// Starting golden mode speeds up two steps and mutes the level music outside the tutorial;
    /// calling again while golden only refreshes the start time. Each call schedules endGoldenTimo
    /// 7.5 seconds later, and only a call that finds at least 7 seconds since the latest refresh
    /// ends it. Golden at t=0 and again at t=5 ends at t=12.5, because the t=7.5 call sees only 2.5
    /// seconds.
    /// </summary>
    public void GoldenTimo()
    {
        if (this.timo.timoBonusState != TimoController.TimoBonusState.GOLDEN)
        {
            timo.GoldenTimo();

            SpeedUp(2);
            if (!tutorialLevel)
            {
                mainMusic.volume = 0f;
            }

            this.lastGoldenTimo = Time.time;
            Invoke("endGoldenTimo", 7.5f);
        }
        else
        {
            this.lastGoldenTimo = Time.time;
            Invoke("endGoldenTimo", 7.5f);
        }
    }

    /// <summary>
    /// Undoes GoldenTimo's two speed steps and brings the music back to 0.85 volume.
    /// </summary>
    public void endGoldenTimo()
    {
        if (Time.time - this.lastGoldenTimo >= 7f)
        {
            timo.EndGoldenTimo();
            SlowDown(2);
            if (!tutorialLevel)
            {
                mainMusic.volume = .85f;
            }
        }
    }

    /// <summary>
    /// A coin is worth the current multiplier, so 3 points at multiplier 3. Random.Range with int
    /// bounds excludes the upper one, so any clip in coinSounds can play.
    /// </summary>
    public void TouchCoin(GameObject coin)
    {
        audioSource.PlayOneShot(coinSounds[UnityEngine.Random.Range(0, coinSounds.Length)]);
        coin.GetComponent<CoinController>().Explode();
        addPoints(this.pointsCoef);
        counterPoints++;
        this.nuggets++;
    }

    public void TouchObstacle()
    {
        this.deathReason = DeathReason.OBSTACLE;
        loseLife(1);
    }

    public void TouchDestructible()
    {
        this.deathReason = DeathReason.DESTRUCTIBLE;
        loseLife(1);
    }

    public void HitSnake()
    {
        audioSource.PlayOneShot(snakeSounds[UnityEngine.Random.Range(0, snakeSounds.Length)]);
    }

    /// <summary>
    /// Scores 50 per multiplier step and layers a snake sound with the blue jewel sound.
    /// </summary>
    public void HitGoldenSnake()
    {
        addPoints(50 * pointsCoef);
        audioSource.PlayOneShot(snakeSounds[UnityEngine.Random.Range(0, snakeSounds.Length)]);
        audioSource.PlayOneShot(blueJewelSound);
    }

    private void checkIfDead()
    {
        if (this.lifes == 0)
        {
            levelLost();
        }
    }

    /// <summary>
    /// A wall whose colour differs from the runner's damages it and resets the multiplier. The
    /// extra reset after wrongColor still applies during the invincible window, when loseLife does
    /// nothing.
    /// </summary>
    public void EnterColoredWall(GameObject wall)
    {
        if (wall.GetComponent<ColoredWallController>().color != timo.timoColor)
        {
            wrongColor((int)wall.GetComponent<ColoredWallController>().color);
            decreasePointsCoef();
        }
    }

    private void wrongColor(int colorId)
    {
        this.deathReason = DeathReason.COLOR;

        loseLife(1);
    }

    /// <summary>
    /// Takes all remaining lives at once, still subject to the invincible window.
    /// </summary>
    public void KillTimo()
    {
        this.deathReason = DeathReason.NOTHING;
        loseLife(this.lifes);
    }

    /// <summary>
    /// Heals when below full life, otherwise pays out a jackpot.
    /// </summary>
    public void GetRedJewel(GameObject jewel)
    {
        if (this.lifes < 3)
        {
            gainLife();
        }
        else
        {
            jackpot();
        }

        timo.Happy();
        jewel.GetComponent<CoinController>().Explode();

        this.audioSource.PlayOneShot(redJewelSound);
    }

    /// <summary>
    /// Raises the multiplier and speeds up by one step.
    /// </summary>
    public void GetGreenJewel(GameObject jewel)
    {
        increasePointsCoef();
        timo.Happy();
        SpeedUp(1);
        jewel.GetComponent<CoinController>().Explode();

        this.audioSource.PlayOneShot(greenJewelSound);
    }

    public void GetBlueJewel(GameObject jewel)
    {
        this.jackpot();
        timo.Happy();
        jewel.GetComponent<CoinController>().Explode();

        this.audioSource.PlayOneShot(blueJewelSound);
        this.blueJewels++;
    }

    /// <summary>
    /// One-time spend that needs the jewel still available and at least 500 points. The jewel icon
    /// is swapped for the broken one, 500 points are taken, and golden mode starts through
    /// GetYellowJewel(null); the null skips the pickup explosion. At 620 points this leaves 120. In
    /// every other case only the not-ready sound plays.
    /// </summary>
    public void TriggerYellowJewel()
    {
        if (this.goldenTimoAvailable)
        {
            if (this.points >= 500)
            {
                this.goldenTimoAvailable = false;
                this.yellowJewel.SetActive(false);
                this.yellowJewelBroken.SetActive(true);
                this.losePoints(-500);
                GetYellowJewel(null);
            }
            else
            {
                audioSource.PlayOneShot(yellowJewelNotReady);
            }
        }
        else
        {
            audioSource.PlayOneShot(yellowJewelNotReady);
        }
    }

    public void GetYellowJewel(GameObject jewel)
    {
        GoldenTimo();
        timo.Happy();
        if (jewel != null)
        {
            jewel.GetComponent<CoinController>().Explode();
        }
        audioSource.PlayOneShot(coinSounds[UnityEngine.Random.Range(0, coinSounds.Length)]);
    }

    /// <summary>
    /// Reschedules itself every 25 seconds and each time places one malus 8 to 12 seconds later, so
    /// one malus comes per 25-second cycle. The cycle never stops here, but TriggerMalus drops
    /// maluses after the level ends.
    /// </summary>
    private void scheduleNextMalus()
    {
        this.scheduleRandomMalus();
        Invoke("scheduleNextMalus", 25.0f);
    }

    private void scheduleRandomMalus()
    {
        Invoke("randomizeMalus", UnityEngine.Random.Range(8.0f, 12.0f));
    }

    /// <summary>
    /// Draws an id from the pool, then difficulty can override it. EASY always gives fog (1).
    /// MEDIUM picks 1 or 2, since the int Random.Range excludes its upper bound. HARD keeps the
    /// draw.
    /// </summary>
    private void randomizeMalus()
    {
        int malus = possibleMalus[UnityEngine.Random.Range(0, possibleMalus.Count)];

        if (this.difficulty == GameDifficulty.EASY)
        {
            malus = 1;
        }
        else if (this.difficulty == GameDifficulty.MEDIUM)
        {
            malus = UnityEngine.Random.Range(1, 3);
        }

        this.TriggerMalus(malus);
    }

    /// <summary>
    /// While paused, it retries after one second with a fresh draw instead of this id. Otherwise
    /// the divinity appears and the announced malus takes effect four seconds later; ids other than
    /// 1, 2 or 3 only bring the divinity.
    /// </summary>
    public void TriggerMalus(int malusId)
    {
        if (this.paused)
        {
            Invoke("randomizeMalus", 1.0f);
        }
        else
        {
            if (!endOfLevel)
            {
                this.divinityObj.SetActive(true);
                this.divinity.DivinityIsComing();
                switch (malusId)
                {
                    case 1:
                        this.divinity.PlayFogMalus();
                        Invoke("triggerFogMalus", 4.0f);
                        break;
                    case 2:
                        this.divinity.PlaySlowMalus();
                        Invoke("triggerSlowMalus", 4.0f);
                        break;
                    case 3:
                        this.divinity.PlayConfusionMalus();
                        Invoke("triggerConfusionMalus", 4.0f);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Lasts five seconds, after which stopConfusionMalus undoes it on the runner and the UI and
    /// sends the divinity away.
    /// </summary>
    public void triggerConfusionMalus()
    {
        this.divinity.DivinityIsCursing(0);
        this.timo.TriggerConfusionMalus();
        this.mainUI.ShowConfusionMalus();
        Invoke("stopConfusionMalus", 5.0f);
    }

    private void stopConfusionMalus()
    {
        this.timo.StopConfusionMalus();
        this.mainUI.HideConfusionMalus();
        this.divinity.DivinityIsLeaving();
    }

    /// <summary>
    /// Fog also ends by itself five seconds later.
    /// </summary>
    private void triggerFogMalus()
    {
        this.divinity.DivinityIsCursing(2);
        this.mainUI.ShowFogMalus();
        Invoke("stopFogMalus", 5.0f);
    }

    private void stopFogMalus()
    {
        this.divinity.DivinityIsLeaving();
        this.mainUI.HideFogMalus();
    }

    /// <summary>
    /// Schedules no stop, unlike fog and confusion: the slow malus ends only through a call to
    /// StopSlowMalus.
    /// </summary>
    public void triggerSlowMalus()
    {
        this.divinity.DivinityIsCursing(1);
        this.mainUI.ShowSlowMalus();
        this.timo.TriggerSlowMalus();
    }

    public void StopSlowMalus()
    {
        this.mainUI.HideSlowMalus();
        this.divinity.DivinityIsLeaving();
    }

    /// <summary>
    /// Hides the divinity only while the level is running, so it stays on screen for the death
    /// voice that levelLost starts.
    /// </summary>
    public void DivinityOut()
    {
        if (!endOfLevel)
        {
            this.divinityObj.SetActive(false);
        }
    }

    /// <summary>
    /// Setting timePassed to 0 starts updateTimings, which ties the subtitle timeline to the music
    /// start.
    /// </summary>
    public void StartLevelMusic()
    {
        this.mainMusic.Play();
        this.timePassed = 0;
    }

    /// <summary>
    /// Marks the end first, which stops Update, TriggerMalus and DivinityOut from acting. Then it
    /// stops the runner, plays the failure feedback and saves.
    /// </summary>
    private void levelLost()
    {
        this.endOfLevel = true;

        this.mainMusic.Stop();
        this.audioSource.PlayOneShot(failLevelSound);

        this.divinityObj.SetActive(true);
        this.divinity.PlayDeathVoice();
        this.timo.SetInitialSpeed(0);
        this.timo.Death();

        this.saveLevelResult();
    }

    /// <summary>
    /// Sets levelSuccess before saveLevelResult, which counts the win and later makes EndOfLevel
    /// choose the victory panel.
    /// </summary>
    public void FinishLine()
    {
        this.endOfLevel = true;
        this.mainMusic.Stop();
        this.levelSuccess = true;
        this.divinityObj.SetActive(false);
        this.levelManager.LevelFinished();
        this.saveLevelResult();
    }

    /// <summary>
    /// A level keeps its last and best score and its timings on the level object, while infinity
    /// keeps its scores on the level manager. Total time is Time.timeSinceLevelLoad plus
    /// realTimePassed. A bestTiming of 0 means none has been recorded yet, so the first win always
    /// sets it.
    /// </summary>
    private void saveLevelResult() {
        LevelObject currentLevel = levelManager.GetCurrentLevel();
        
        if (currentLevel != null)
        {
            if (this.points > currentLevel.highscore)
            {
                currentLevel.highscore = this.points;
            }

            currentLevel.lastscore = this.points;
        }
        else
        {
            levelManager.infinityLastscore = this.points;

            if (this.points > levelManager.infinityHighscore)
            {
                levelManager.infinityHighscore = this.points;
            }
        }

        if (currentLevel != null)
        {
            currentLevel.lastTiming = Time.timeSinceLevelLoad + this.realTimePassed;

            if (this.levelSuccess)
            {
                currentLevel.successCount++;
                if (currentLevel.bestTiming == 0 || currentLevel.bestTiming > Time.timeSinceLevelLoad + this.realTimePassed)
                {
                    currentLevel.bestTiming = Time.timeSinceLevelLoad + this.realTimePassed;
                }
            }
            levelManager.SaveCurrentLevel();

            // Runs launched from the editor skip the online result and the analytics.
            if (PlayerPrefs.GetInt("fromEditor") != 1)
            {
                if (this.gameMode == GameMode.NORMAL)
                {
                    StartCoroutine(WebCalls.SendLevelResultRequest(WebCalls.UpdateLevelResult(currentLevel), mainUI));
                }
                else
                {
                    StartCoroutine(WebCalls.SendLevelResultRequest(WebCalls.UpdateLevelResultTA(currentLevel), mainUI));
                }

                this.sendAnalytics();
            }
        }
        else
        {
            levelManager.SaveCurrentLevel();

            if (PlayerPrefs.GetInt("fromEditor") != 1)
            {
                // Infinity only posts in normal mode, and Start never sets time attack without a
                // level, so the post always goes out here.
                if (this.gameMode == GameMode.NORMAL)
                {
                    StartCoroutine(WebCalls.SendLevelResultRequest(WebCalls.UpdateInfinityLevelResult(levelManager.infinityHighscore, levelManager.infinityTryCount), mainUI));
                }

                this.sendAnalytics();
            }
        }

        // EndOfLevel runs two seconds after the result is saved.
        Invoke("EndOfLevel", 2f);
    }

    /// <summary>
    /// Stops the runner and plays the end animation on its child named timo, then either returns to
    /// the Editor scene or opens the victory or lose panel.
    /// </summary>
    public void EndOfLevel()
    {
        this.timo.SetInitialSpeed(0);
        this.timo.transform.Find("timo").GetComponent<Animator>().SetTrigger("endLevel");

        if (PlayerPrefs.GetInt("fromEditor") == 1)
        {
            SceneManager.LoadScene("Editor");
            return;
        }
        else if (this.levelSuccess)
        {
            mainUI.OpenVictoryPanel();
        }
        else
        {
            mainUI.OpenLosePanel();
        }
    }

    private void sendAnalytics()
    {
        LevelObject currentLevel = levelManager.GetCurrentLevel();

        if (currentLevel != null)
        {
            // Completion in tenths of the level length, truncated: x = 250 on a length of 1000
            // gives 2.
            int completionPercent = (int)(this.timo.transform.position.x / this.levelLength * 10);

            string eventName = "level_end";
            // Declare a dictionary that will hold the parameters to be passed to the event
            var eventData = new Dictionary<string, object>();

            eventData.Add("level", currentLevel.id);
            eventData.Add("completion", completionPercent);
            eventData.Add("success", (levelSuccess ? 1 : 0));
            eventData.Add("points", this.points);
            eventData.Add("death_reason", this.deathReason);
            eventData.Add("malus_state", this.timo.timoMalusState);
            Analytics.CustomEvent(eventName, eventData);
        }
        else
        {
            string eventName = "level_infinity_end";
            // Declare a dictionary that will hold the parameters to be passed to the event
            var eventData = new Dictionary<string, object>();

            eventData.Add("level", -1);
            // Infinity has no length, so the raw distance is reported, truncated to an int.
            eventData.Add("completion", (int) this.timo.transform.position.x);
            eventData.Add("points", this.points);
            eventData.Add("death_reason", this.deathReason);
            eventData.Add("malus_state", this.timo.timoMalusState);
            Analytics.CustomEvent(eventName, eventData);
        }
    }

    private void closeEndLevelUI()
    {
        mainUI.ContinueGame();
        this.unBlurBackground();
    }

    /// <summary>
    /// Toggles the depth-of-field override on the global volume's profile to blur the scene behind
    /// the pause menu; if the profile has no such override, nothing changes.
    /// </summary>
    private void blurBackground()
    {
        DepthOfField dof;
        if (this.globalVolume.GetComponent<Volume>().profile.TryGet(out dof))
        {
            dof.active = true;
        }
    }

    private void unBlurBackground()
    {
        DepthOfField dof;
        if (this.globalVolume.GetComponent<Volume>().profile.TryGet(out dof))
        {
            dof.active = false;
        }
    }

    /// <summary>
    /// Writes the running total into the level's lastTiming, the value time attack resumes from in
    /// Start. From the editor it heads back to the Editor scene; LoadScene takes effect after this
    /// frame, so the rest of the method still runs. Time scale 0 then freezes the runner's scaled
    /// time, and the divinity and music are paused as well.
    /// </summary>
    public void pauseGame()
    {
        if (!this.paused)
        {
            this.paused = true;

            if (!this.isInfinityMode)
            {
                this.levelManager.GetCurrentLevel().lastTiming = Time.timeSinceLevelLoad + this.realTimePassed;
            }

            if (PlayerPrefs.GetInt("fromEditor") == 1)
            {
                SceneManager.LoadScene("Editor");
            }

            Time.timeScale = 0f;
            timo.StopTimo();
            blurBackground();
            mainUI.PauseGame();
            if (divinityObj.activeSelf)
            {
                divinity.Pause();
            }
            this.mainMusic.Pause();
        }
    }

    /// <summary>
    /// Time scale is restored first. The runner only resumes if the level has not ended, and paused
    /// is cleared last.
    /// </summary>
    public void ContinueGame()
    {
        Time.timeScale = 1f;
        if (!endOfLevel) timo.ContinueTimo();
        closeEndLevelUI();
        this.mainMusic.Play();
        if (divinityObj.activeSelf)
        {
            divinity.Continue();
        }
        this.paused = false;
    }

    /// <summary>
    /// Moves one step toward HARD and stays there.
    /// </summary>
    public void IncreaseDifficulty()
    {
        if (this.difficulty == GameDifficulty.EASY)
        {
            this.difficulty = GameDifficulty.MEDIUM;
        }
        else if (this.difficulty == GameDifficulty.MEDIUM)
        {
            this.difficulty = GameDifficulty.HARD;
        }
    }

    /// <summary>
    /// Returns the enum position: 0 EASY, 1 MEDIUM, 2 HARD.
    /// </summary>
    public int GetDifficulty()
    {
        return (int)this.difficulty;
    }

    /// <summary>
    /// The tutorial is the level with id 0; infinity mode, having no level, is never the tutorial.
    /// </summary>
    public bool IsTutorialLevel()
    {
        if (levelManager.GetCurrentLevel() != null && levelManager.GetCurrentLevel().id == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each tutorial trigger shows its hint and asks the UI to call the matching Hide method by
    /// name three seconds later.
    /// </summary>
    public void TriggerTutorialEvent(GameObject obj)
    {
        switch (obj.GetComponent<TutorialEvent>().tutoEvent) {
        case TutorialEvent.TutoEventEnum.CHANGE_COLOR:
            mainUI.ShowChangeColor();
            mainUI.TriggerInSeconds("HideChangeColor", 3.0f);
            break; 
        case TutorialEvent.TutoEventEnum.MOVE:
            mainUI.ShowMove();
            mainUI.TriggerInSeconds("HideMove", 3.0f);
            break; 
        case TutorialEvent.TutoEventEnum.TONGUE:
            mainUI.ShowAttack();
            mainUI.TriggerInSeconds("HideAttack", 3.0f);
            break; 
        }
    }
}
