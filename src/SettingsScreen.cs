/*
 * Hides the quit button's child named Image when running on a mobile platform.
 */
using UnityEngine;

public class SettingsScreen : MonoBehaviour
{
    [SerializeField]    GameObject quitBtn;

    void Start()
    {
        if(Application.isMobilePlatform)
            quitBtn.transform.Find("Image").gameObject.SetActive(false);
    }
}
