using UnityEngine;
using UnityEngine.UI;
using BayatGames.SaveGameFree;

public class LanguageSettings : MonoBehaviour
{
    [SerializeField] private Toggle subtitlesToggle;

    void Start()
    {
        subtitlesToggle.isOn = GetSubtitles();
    }

    /// <summary>
    /// Subtitles are on until the player switches them off.
    /// </summary>
    public static bool GetSubtitles()
    {
        return SaveGame.Load<bool>("Subtitles", true);
    }

    public void SubtitlesChanged()
    {
        SaveGame.Save<bool>("Subtitles", subtitlesToggle.isOn);
    }
}
