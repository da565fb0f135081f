using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel about one level that opens over the map; its buttons call LevelMap's PlayLevel and
/// CloseLevelPanel.
/// </summary>
public class LevelPanel : MonoBehaviour
{
    [SerializeField] private Text levelName;
    [SerializeField] private Text highscore;
    [SerializeField] private GameObject star1;
    [SerializeField] private GameObject star2;
    [SerializeField] private GameObject star3;
    [SerializeField] private GameObject streamerScreen;

    public void RedrawPanel(LevelObject level)
    {
        levelName.text = level.levelName;
        highscore.text = level.highscore.ToString();
        // Same strict rule as the map buttons: a highscore equal to a threshold earns no star.
        star1.SetActive(level.highscore > level.star1);
        star2.SetActive(level.highscore > level.star2);
        star3.SetActive(level.highscore > level.star3);
    }

    public void CloseStartingScreen()
    {
        streamerScreen.SetActive(false);
    }
}
