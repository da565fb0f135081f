/*
 * Acts as one level button on the map: it shows earned stars at start, plays a hover animation for
 * available levels and passes clicks to LevelMap.OpenLevelPanel.
 */
using UnityEngine;

public class LevelMapButton : MonoBehaviour
{
    [SerializeField] private int levelId;
    [SerializeField] private GameObject levelManager;
    [SerializeField] private GameObject levelMap;

    // Start is called before the first frame update
    void Start()
    {
        LevelObject level = levelManager.GetComponent<LevelManager>().GetLevelById(levelId);

        // A star fills only when highscore is strictly above its threshold, so a highscore of 100
        // with star1 at 100 leaves star 1 empty.
        if (level.highscore > level.star1)
        {
            transform.Find("star_full_1").gameObject.SetActive(true);
        }

        if (level.highscore > level.star2)
        {
            transform.Find("star_full_2").gameObject.SetActive(true);
        }

        if (level.highscore > level.star3)
        {
            transform.Find("star_full_3").gameObject.SetActive(true);
        }
    }

    void OnMouseEnter()
    {
        if (levelManager.GetComponent<LevelManager>().GetLevelById(levelId).available)
            transform.GetComponent<Animator>().SetTrigger("breath");
    }

    void OnMouseExit()
    {
        transform.GetComponent<Animator>().SetTrigger("stop");
    }

    void OnMouseUp()
    {
        // Availability is checked inside OpenLevelPanel, which also gets this transform so the
        // camera centres on the button.
        levelMap.GetComponent<LevelMap>().OpenLevelPanel(levelId, this.transform);
    }
}
