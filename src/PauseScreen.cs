/*
 * Pause menu logic that picks which exit button to show, maps Backspace, Return and Escape to the
 * same actions as the buttons, and sends the player to the level map, the menu or a fresh gameplay
 * scene. The choice between map and menu depends on the LevelManager's current level and the
 * GameController's mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using BayatGames.SaveGameFree;

public class PauseScreen : MonoBehaviour
{
    [SerializeField] GameObject loadingScreen;
    [SerializeField] GameObject game;
    [SerializeField] GameObject levelManager;
    [SerializeField] GameObject backToMapBtn;
    [SerializeField] GameObject backToMenuBtn;
    [SerializeField] GameObject continueBtn;
    [SerializeField] GameObject replayBtn;

    void Start()
    {
        // Back to map appears only when a level is loaded and the mode is not time attack;
        // otherwise back to menu is shown.
        if(levelManager.GetComponent<LevelManager>().GetCurrentLevel() != null && game.GetComponent<GameController>().gameMode != GameController.GameMode.TIME_ATTACK)
            backToMapBtn.SetActive(true);
        else
            backToMenuBtn.SetActive(true);

        // On mobile, the child named Image is hidden on each of the four buttons.
        if(Application.isMobilePlatform){
            backToMapBtn.transform.Find("Image").gameObject.SetActive(false);
            backToMenuBtn.transform.Find("Image").gameObject.SetActive(false);
            continueBtn.transform.Find("Image").gameObject.SetActive(false);
            replayBtn.transform.Find("Image").gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if(Input.GetKeyUp(KeyCode.Backspace))
        {
            // This is the same test as in Start, so the key leads to whichever exit the visible
            // button offers.
            if(levelManager.GetComponent<LevelManager>().GetCurrentLevel() != null && game.GetComponent<GameController>().gameMode != GameController.GameMode.TIME_ATTACK)
                BackToMap();
            else
                BackToMenu();
        }
        
        if(Input.GetKeyUp(KeyCode.Return))   { Replay();     }
        // Escape reacts on key down, while the other keys react on key up.
        if(Input.GetKeyDown(KeyCode.Escape))       { ContinueBtn();      }
    }

    public void BackToMap()
    {
        // The current level is saved before the check, even when the branch then loads the menu.
        levelManager.GetComponent<LevelManager>().SaveCurrentLevel();
        if(levelManager.GetComponent<LevelManager>().GetCurrentLevel() != null && game.GetComponent<GameController>().gameMode != GameController.GameMode.TIME_ATTACK)
            SceneManager.LoadScene("LevelMap");
        else
            SceneManager.LoadScene("Menu");
    }

    public void BackToMenu()
    {
        // The loading screen is shown before the load begins; BackToMap does not show it.
        loadingScreen.SetActive(true);
        SceneManager.LoadScene("Menu");
    }

    public void ContinueBtn()
    {
        game.GetComponent<GameController>().ContinueGame();
    }

    public void Replay()
    {
        SceneManager.LoadScene("Gameplay2");
    }
}
