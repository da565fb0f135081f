/*
 * Shows localized subtitles on a timeline that the caller advances. Each UpdateTimeline call
 * subtracts the elapsed time from every subtitle's appear countdown and plays a subtitle when its
 * countdown crosses below zero. Only one subtitle is current at a time. Its hide countdown runs
 * down the same way, and the text and background are hidden once it goes negative.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

public class SubtitilesManager : MonoBehaviour
{
    [SerializeField] private Text outputText;
    [SerializeField] private Image outputBackground;
    [SerializeField] private string tableName;
    [SerializeField] private Subtitle[] subtitles;
    private Subtitle currentSubtitle;

    private void Start()
    {
        outputText.enabled = false;
        outputBackground.enabled = false;
    }

    public void UpdateTimeline(float elapsedTime)
    {
        if (currentSubtitle != null)
        {
            // The countdown is changed on the shared Subtitle object itself, so a later replay
            // starts from the reduced value.
            currentSubtitle.timeBeforeHide -= elapsedTime;
            if (currentSubtitle.timeBeforeHide < 0)
            {
                outputText.enabled = false;
                outputBackground.enabled = false;
                currentSubtitle = null;
            }
        }

        for (int i = 0; i < subtitles.Length; i++)
        {
            // Fires only on the call that crosses zero. For example, 1.0 with 0.6-second steps
            // goes to 0.4 and then to -0.2, firing on the second call; after that the value stays
            // negative and never fires again. A new subtitle replaces the current one.
            if (subtitles[i].timeBeforeAppear >= 0 && subtitles[i].timeBeforeAppear - elapsedTime < 0)
            {
                PlaySubtitle(tableName, subtitles[i]);
            }
            subtitles[i].timeBeforeAppear -= elapsedTime;
        }
    }

    public void ClearSubtitles()
    {
        // Later calls schedule nothing, but a subtitle already shown still hides when its
        // countdown ends.
        subtitles = new Subtitle[] { };
    }

    void showSubtitle(string text)
    {
        outputText.text = text;
        outputText.enabled = true;
        outputBackground.enabled = true;
    }

    public void PlaySubtitle(string table, Subtitle sub)
    {
        // With subtitles off, currentSubtitle is left unchanged and nothing is shown.
        if (!LanguageSettings.GetSubtitles())
            return;

        currentSubtitle = sub;
        AsyncOperationHandle<string> op = LocalizationSettings.StringDatabase.GetLocalizedStringAsync(table, sub.key);
        if (op.IsDone)
        {
            showSubtitle(op.Result);
        }
        else
        {
            // The text appears when the lookup completes, while the hide countdown keeps running
            // in UpdateTimeline from the moment the subtitle was played.
            op.Completed += o => { showSubtitle(op.Result); };
        }
    }
}

[System.Serializable]
public class Subtitle
{
    public string key;
    public float timeBeforeAppear;
    /// <summary>
    /// Seconds the subtitle stays visible, counted down by UpdateTimeline.
    /// </summary>
    public float timeBeforeHide = 2;
}
