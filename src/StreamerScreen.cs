/*
 * Lets the player enter a streamer code and checks it with a web request. On success it stores the
 * server's reply as the player's streamer and closes whichever screen opened this one. Escape
 * hides the screen without checking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class StreamerScreen : MonoBehaviour
{
    [SerializeField] InputField streamerInput;
    [SerializeField] GameObject endOfLevelScreen;
    [SerializeField] GameObject levelPanelScreen;
    [SerializeField] GameObject streamerSettings;
    [SerializeField] GameObject errorTxt;
    [SerializeField] GameObject validTxt;

    void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            gameObject.SetActive(false);
        }
    }

    public void StreamerInputChanged()
    {
        // Each change past five characters starts a new request, so typing several more characters
        // sends several requests.
        if(streamerInput.text.Length > 5)
            StartCoroutine(SetStreamer(streamerInput.text));
    }

    IEnumerator SetStreamer(string streamerCode)
    {
        var request = WebCalls.SetStreamerRequest(streamerCode);
        yield return request.SendWebRequest();
        if(request.responseCode == 200)
        {
            // A reply body of "false" marks the code as rejected; any other body is stored as the
            // streamer name.
            if(request.downloadHandler.text == "false")
            {
                errorTxt.SetActive(true);
                validTxt.SetActive(false);
            }
            else
            {
                PlayerData playerData = new PlayerData();
                playerData.Load();
                playerData.streamer = request.downloadHandler.text;
                playerData.Save();
                errorTxt.SetActive(false);
                validTxt.SetActive(true);

                // Only the first active screen in this order is closed; the settings case also
                // refreshes its displayed streamer before hiding this screen.
                if(endOfLevelScreen != null && endOfLevelScreen.activeSelf) endOfLevelScreen.GetComponent<EndOfLevelScreen>().CloseStartingScreen();
                else if(levelPanelScreen != null && levelPanelScreen.activeSelf) levelPanelScreen.GetComponent<LevelPanel>().CloseStartingScreen();
                else if(streamerSettings != null && streamerSettings.activeSelf) {streamerSettings.GetComponent<StreamerSettings>().refresh(); gameObject.SetActive(false);}
                else gameObject.SetActive(false);
            }
        }
        else
        {
            // A non-200 response changes no UI and only logs the code.
            Debug.LogError("SetStreamer : "+request.responseCode);
        }
        request.Dispose();
    }
}
