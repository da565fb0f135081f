/*
 * Shows the saved streamer name if the player has one, otherwise the button to set it; refresh
 * repeats that check after StreamerScreen stores a new streamer.
 */
using UnityEngine;
using BayatGames.SaveGameFree;
using UnityEngine.UI;

public class StreamerSettings : MonoBehaviour
{
    [SerializeField] GameObject streamerTxt;
    [SerializeField] GameObject streamerBtn;

    void Start()
    {
        PlayerData playerData = new PlayerData();
        playerData.Load();
        if(playerData.streamer != null)
        {
            streamerTxt.SetActive(true);
            streamerTxt.GetComponent<Text>().text = playerData.streamer;
        }
        else
        {
            streamerBtn.SetActive(true);
        }
    }

    public void refresh()
    {
        PlayerData playerData = new PlayerData();
        playerData.Load();
        if(playerData.streamer != null)
        {
            streamerTxt.SetActive(true);
            streamerTxt.GetComponent<Text>().text = playerData.streamer;
            // The button is hidden here because Start may have shown it when no streamer was set.
            streamerBtn.SetActive(false);
        }
        else
        {
            streamerBtn.SetActive(true);
        }
    }
}
