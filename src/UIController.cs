/*
 * Drives the in-game HUD and menu screens: points and jewel fill, hearts, bonus and lost-points
 * text, malus overlays, tutorial hints, and the pause, settings, end-of-level and streamer panels.
 * Many methods find their targets at call time by hierarchy path or by scene-wide name, so
 * renaming objects under MainUI, TopBar or BotBar breaks them. Delayed hiding goes through Invoke
 * with method names as strings, and mobile platforms switch to separate tutorial objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    [SerializeField] private Sprite coin;
    [SerializeField] private GameObject mainUI;
    [SerializeField] private GameObject settingsScreen;
    [SerializeField] private GameObject settingsBtn;
    [SerializeField] private GameObject pauseScreen;
    [SerializeField] private GameObject endOfLevelScreen;
    [SerializeField] private GameObject streamerScreen;
    [SerializeField] private GameObject levelTime;
    [SerializeField] private GameObject levelMalusTime;
    [SerializeField] private GameObject fogMalus;
    [SerializeField] private GameObject confusionArrows;
    [SerializeField] private GameObject slowArrows;
    [SerializeField] private GameObject tutoChangeColor;
    [SerializeField] private GameObject tutoMove;
    [SerializeField] private GameObject tutoAttack;
    [SerializeField] private GameObject tutoChangeColorMobile;
    [SerializeField] private GameObject tutoMoveMobile;
    [SerializeField] private GameObject tutoAttackMobile;

    // Start is called before the first frame update
    void Start()
    {
        // GameObject.Find sees only active objects, so these texts must be active when Start runs.
        GameObject.Find("pointsTxt").GetComponent<Text>().text = "0";
        GameObject.Find("pointsBonusTxt").GetComponent<Text>().text = "";
        levelMalusTime.GetComponent<Text>().text = "";

        // Hides the fog overlay at once, without its out animation.
        fogOut();

        confusionArrows.SetActive(false);
        slowArrows.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Escape acts only while settings are open, and it returns to the pause screen.
        if (Input.GetKeyDown(KeyCode.Escape) && settingsScreen.activeSelf)
        {
            CloseSettings();
        }
    }

    public void HideTime()
    {
        mainUI.transform.Find("BotBar").Find("LevelTimeTxt").gameObject.SetActive(false);
        mainUI.transform.Find("BotBar").Find("LevelMalusTimeTxt").gameObject.SetActive(false);
    }

    public void setTimoProgression(float position)
    {
        // Only x changes, and y keeps its current anchored value; the object is found by name
        // twice on each call.
        GameObject.Find("TimoProgress").GetComponent<RectTransform>().anchoredPosition = new Vector2(position, GameObject.Find("TimoProgress").GetComponent<RectTransform>().anchoredPosition.y);
    }

    public void SetPoints(int points)
    {
        GameObject.Find("pointsTxt").GetComponent<Text>().text = points.ToString();


        // Fill grows linearly and is full at 500 points: 250 gives 0.5, and 750 is clamped to 1.
        float fillAmount = (float)points / 500;
        if (fillAmount > 1)
        {
            fillAmount = 1;
        }
        transform.Find("MainUI").Find("YellowJewel").GetComponent<Image>().fillAmount = fillAmount;
    }

    public void AddLife(int lifes)
    {
        // Takes the new life count; for example, lifes 3 shows heart_3.
        transform.Find("MainUI").Find("TopBar").Find("Lifes").Find($"heart_{lifes.ToString()}").gameObject.SetActive(true);
    }

    public void LoseLife(int lifes)
    {
        // Takes the count after the loss; for example, lifes 2 hides heart_3.
        transform.Find("MainUI").Find("TopBar").Find("Lifes").Find($"heart_{(lifes + 1).ToString()}").gameObject.SetActive(false);
    }

    public void CoinAcquired(Vector3 position)
    {
        // A new scene object is created at the world position on each call, and nothing here
        // removes it.
        GameObject newCoin = new GameObject("New Sprite");
        SpriteRenderer renderer = newCoin.AddComponent<SpriteRenderer>();
        renderer.sprite = coin;
        newCoin.transform.position = position;
    }

    public void ShowPointsBonus(int coef)
    {
        // For example, coef 3 shows "x3".
        mainUI.transform.Find("TopBar").Find("Points").Find("pointsBonusTxt").GetComponent<Text>().text = $"x{coef.ToString()}";
    }

    public void HidePointsBonus()
    {
        mainUI.transform.Find("TopBar").Find("Points").Find("pointsBonusTxt").GetComponent<Text>().text = "";
    }

    public void ShowPointsLost(int points)
    {
        mainUI.transform.Find("TopBar").Find("Points").Find("PointsLostTxt").gameObject.SetActive(true);
        mainUI.transform.Find("TopBar").Find("Points").Find("PointsLostTxt").GetComponent<Text>().text = points.ToString();
        // Each call schedules its own hide, so the text disappears 2 seconds after the earliest
        // pending call.
        Invoke("HidePointsLost", 2f);
    }

    public void HidePointsLost()
    {
        mainUI.transform.Find("TopBar").Find("Points").Find("PointsLostTxt").gameObject.SetActive(false);
    }

    public void ShowFogMalus()
    {
        fogMalus.SetActive(true);
        // The object is activated before the trigger is set, so the animator can run it.
        fogMalus.GetComponent<Animator>().SetTrigger("in");
    }

    public void HideFogMalus()
    {
        fogMalus.GetComponent<Animator>().SetTrigger("out");
        // fogOut deactivates the overlay after 0.5 s, which leaves time for the out animation; the
        // string must match the method name.
        Invoke("fogOut", 0.5f);
    }

    public void fogOut()
    {
        fogMalus.SetActive(false);
    }

    public void ShowConfusionMalus()
    {
        confusionArrows.SetActive(true);
        confusionArrows.GetComponent<Animator>().SetTrigger("swap");
    }

    public void HideConfusionMalus()
    {
        confusionArrows.SetActive(false);
    }

    public void ShowSlowMalus()
    {
        // On mobile, the slow malus shows the mobile attack tutorial, the same object that
        // ShowAttack and HideAttack toggle.
        if (Application.isMobilePlatform)
            tutoAttackMobile.SetActive(true);
        else
            slowArrows.SetActive(true);
    }

    public void HideSlowMalus()
    {
        if (Application.isMobilePlatform)
            tutoAttackMobile.SetActive(false);
        else
            slowArrows.SetActive(false);
    }

    public void ShowChangeColor()
    {
        if (Application.isMobilePlatform)
            tutoChangeColorMobile.SetActive(true);
        else
            tutoChangeColor.SetActive(true);
    }
    public void HideChangeColor()
    {
        if (Application.isMobilePlatform)
            tutoChangeColorMobile.SetActive(false);
        else
            tutoChangeColor.SetActive(false);

    }
    public void ShowMove()
    {
        if (Application.isMobilePlatform)
            tutoMoveMobile.SetActive(true);
        else
            tutoMove.SetActive(true);

    }
    public void HideMove()
    {
        if (Application.isMobilePlatform)
            tutoMoveMobile.SetActive(false);
        else
            tutoMove.SetActive(false);

    }
    public void ShowAttack()
    {
        if (Application.isMobilePlatform)
            tutoAttackMobile.SetActive(true);
        else
            tutoAttack.SetActive(true);

    }
    public void HideAttack()
    {
        if (Application.isMobilePlatform)
            tutoAttackMobile.SetActive(false);
        else
            tutoAttack.SetActive(false);

    }

    public void TriggerInSeconds(string function, float time)
    {
        // Calls a method of this component by name after time seconds. The name is not checked at
        // compile time.
        Invoke(function, time);
    }

    public void PauseGame()
    {
        // Pausing swaps the HUD for the pause screen; ContinueGame reverses it.
        mainUI.SetActive(false);
        pauseScreen.SetActive(true);
    }

    public void ContinueGame()
    {
        mainUI.SetActive(true);
        pauseScreen.SetActive(false);
    }

    public void OpenSettings()
    {
        // CloseSettings always returns to the pause screen, even when settings were opened over
        // the end-of-level screen.
        pauseScreen.SetActive(false);
        endOfLevelScreen.SetActive(false);
        settingsBtn.SetActive(false);
        settingsScreen.SetActive(true);
    }

    public void CloseSettings()
    {
        settingsScreen.SetActive(false);
        pauseScreen.SetActive(true);
        settingsBtn.SetActive(true);
    }

    public void OpenVictoryPanel()
    {
        // Shows the panel, then lets EndOfLevelScreen fill it in for a win; OpenLosePanel does the
        // same with Lose.
        endOfLevelScreen.SetActive(true);
        endOfLevelScreen.GetComponent<EndOfLevelScreen>().Victory();
    }

    public void OpenLosePanel()
    {
        endOfLevelScreen.SetActive(true);
        endOfLevelScreen.GetComponent<EndOfLevelScreen>().Lose();
    }

    public void UpdateEndOfLevelRanking(Rank rank)
    {
        // GetComponent also finds components on inactive objects, so this works whether or not the
        // panel is shown.
        endOfLevelScreen.GetComponent<EndOfLevelScreen>().UpdateRanking(rank);
    }

    public void ShowLevelTime()
    {
        levelTime.SetActive(true);
    }

    public void ShowCurrentLevelTime(float time)
    {
        // Uses the minutes, seconds and milliseconds format; for example, 75.5 shows 01':15":500.
        levelTime.GetComponent<Text>().text = StringTools.GetStringForTiming(time);
    }

    public void ShowCurrentLevelMalusTime(float time)
    {
        // Uses the default float format, for example "+2.5" followed by a double quote. The
        // decimal separator follows the current culture.
        levelMalusTime.GetComponent<Text>().text = "+" + time.ToString() + '\"';
    }

    /// <summary>
    /// Nothing in this class closes the streamer screen again.
    /// </summary>
    public void OpenStreamerScree()
    {
        streamerScreen.SetActive(true);
    }
}
