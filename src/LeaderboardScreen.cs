/*
 * Shows world and community leaderboards for one level as two tabs. Each tab's list is fetched
 * lazily on its first Switch call, parsed with JsonHelper into a Leaderboard array and cached. The
 * refresh methods then instantiate one row per entry from the playerScoreObj template. The owner
 * must set levelId, isTA, rank and the player's stats before switching, because fetches and the
 * fallback row read them. The selected tab is recorded only by which button's Back image is
 * enabled, and the fetch coroutines check it before building rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LeaderboardScreen : MonoBehaviour
{
    [SerializeField]
    private GameObject worldBtn;
    [SerializeField]
    private GameObject commuBtn;
    [SerializeField]
    private GameObject worldLeaderboardPanel;
    [SerializeField]
    private GameObject commuLeaderboardPanel;
    [SerializeField]
    private GameObject currentWorldRank;
    [SerializeField]
    private GameObject currentCommuRank;
    [SerializeField]
    private GameObject commuName;
    [SerializeField]
    private GameObject addCommuBtn;
    [SerializeField]
    private GameObject loading;
    [SerializeField]
    private GameObject playerScoreObj;
    [SerializeField]
    private GameObject scoreTitle;
    [SerializeField]
    private GameObject timeTitle;

    /// <summary>
    /// Player's rank from the owner; only the fallback rows read it, rank for the world tab and
    /// rankByStreamer for the community tab.
    /// </summary>
    public Rank rank;

    /// <summary>
    /// Player's own stats for the fallback rows; bestTiming is shown in time attack and highscore
    /// otherwise.
    /// </summary>
    public int highscore;
    public float bestTiming;
    public int tryCount;

    /// <summary>
    /// Null until the first successful fetch while its tab is shown; once set it is never cleared,
    /// so later switches reuse the built rows.
    /// </summary>
    private Leaderboard[] worldLeaderboard;
    private Leaderboard[] commuLeaderboard;

    public int levelId;

    /// <summary>
    /// Text colour for the player's own row.
    /// </summary>
    Color playerColor = new Color(1, 0.8f, 0, 1);

    /// <summary>
    /// Remember whether the fallback row is needed, so switching back to a cached tab restores it
    /// without rebuilding.
    /// </summary>
    private bool currentWorldRankVisible = true;
    private bool currentCommuRankVisible = true;

    /// <summary>
    /// Chooses the time or score column and the time-attack endpoints; since lists are cached, it
    /// must be set before the first fetch.
    /// </summary>
    public bool isTA;

    /// <summary>
    /// Appends rows without clearing the panel, so it depends on being called once per fetched
    /// list.
    /// </summary>
    private void refreshWorldLeaderboard()
    {
        PlayerData _playerData = new PlayerData();
        _playerData.Load();
        this.currentWorldRankVisible = true;
        foreach (Leaderboard pl in this.worldLeaderboard)
        {
            GameObject _player = Instantiate(this.playerScoreObj);
            _player.transform.SetParent(this.worldLeaderboardPanel.transform);
            // SetParent keeps the world transform by default, so the local scale is reset to 1 to
            // undo any scaling from the new parent.
            _player.transform.localScale = new Vector3(1, 1, 1);
            _player.transform.Find("Position_text").GetComponent<Text>().text = pl.rank.ToString();
            _player.transform.Find("PlayerName_text").GetComponent<Text>().text = pl.player;
            if (this.isTA)
            {
                _player.transform.Find("Score_text").GetComponent<Text>().text = pl.bestTime.GetStringForTiming();
            } else
            {
                _player.transform.Find("Score_text").GetComponent<Text>().text = pl.highscore.ToString();
            }
            
            _player.transform.Find("Try_text").GetComponent<Text>().text = pl.tryCount.ToString();

            // Rows match the player by exact saved name; each matching row is highlighted and
            // hides the fallback row.
            if (pl.player == _playerData.playerName)
            {
                this.currentWorldRank.SetActive(false);
                this.currentWorldRankVisible = false;

                _player.transform.Find("Position_text").GetComponent<Text>().color = this.playerColor;
                _player.transform.Find("PlayerName_text").GetComponent<Text>().color = this.playerColor;
                _player.transform.Find("Score_text").GetComponent<Text>().color = this.playerColor;
                _player.transform.Find("Try_text").GetComponent<Text>().color = this.playerColor;
            }
        }
        // When the player is absent, the fallback row shows and both tab buttons sit at y -270
        // instead of -230 to leave room for it.
        if (this.currentWorldRankVisible)
        {
            this.currentWorldRank.SetActive(true);
            this.worldBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(-113, -270);
            this.commuBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(133, -270);

            PlayerData playerData = new PlayerData();
            playerData.Load();
            this.currentWorldRank.transform.Find("Position_text").GetComponent<Text>().text = this.rank.rank.ToString();
            this.currentWorldRank.transform.Find("PlayerName_text").GetComponent<Text>().text = playerData.playerName;
            if (this.isTA)
            {
                this.currentWorldRank.transform.Find("Score_text").GetComponent<Text>().text = this.bestTiming.GetStringForTiming();
            }
            else
            {
                this.currentWorldRank.transform.Find("Score_text").GetComponent<Text>().text = this.highscore.ToString();
            }

            this.currentWorldRank.transform.Find("Try_text").GetComponent<Text>().text = this.tryCount.ToString();

        }
        else
        {
            this.worldBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(-113, -230);
            this.commuBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(133, -230);
        }

        this.worldLeaderboardPanel.SetActive(true);
    }

    /// <summary>
    /// Mirrors refreshWorldLeaderboard for the community list, adding the saved streamer name and
    /// using rankByStreamer in the fallback row.
    /// </summary>
    public void refreshCommuLeaderboard()
    {
        PlayerData _playerData = new PlayerData();
        _playerData.Load();

        this.commuName.GetComponent<Text>().text = _playerData.streamer;
        this.commuName.SetActive(true);

        this.currentCommuRankVisible = true;
        foreach (Leaderboard pl in this.commuLeaderboard)
        {
            GameObject _player = Instantiate(this.playerScoreObj);
            _player.transform.SetParent(this.commuLeaderboardPanel.transform);
            _player.transform.localScale = new Vector3(1, 1, 1);
            _player.transform.Find("Position_text").GetComponent<Text>().text = pl.rank.ToString();
            _player.transform.Find("PlayerName_text").GetComponent<Text>().text = pl.player;
            if (this.isTA)
            {
                _player.transform.Find("Score_text").GetComponent<Text>().text = pl.bestTime.GetStringForTiming();
            }
            else
            {
                _player.transform.Find("Score_text").GetComponent<Text>().text = pl.highscore.ToString();
            }
            _player.transform.Find("Try_text").GetComponent<Text>().text = pl.tryCount.ToString();

            if (pl.player == _playerData.playerName)
            {
                this.currentCommuRank.SetActive(false);
                this.currentCommuRankVisible = false;

                _player.transform.Find("Position_text").GetComponent<Text>().color = this.playerColor;
                _player.transform.Find("PlayerName_text").GetComponent<Text>().color = this.playerColor;
                _player.transform.Find("Score_text").GetComponent<Text>().color = this.playerColor;
                _player.transform.Find("Try_text").GetComponent<Text>().color = this.playerColor;
            }
        }
        if (this.currentCommuRankVisible)
        {
            this.currentCommuRank.SetActive(true);
            this.worldBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(-113, -270);
            this.commuBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(133, -270);

            PlayerData playerData = new PlayerData();
            playerData.Load();
            this.currentCommuRank.transform.Find("Position_text").GetComponent<Text>().text = this.rank.rankByStreamer.ToString();
            this.currentCommuRank.transform.Find("PlayerName_text").GetComponent<Text>().text = playerData.playerName;
            if (this.isTA)
            {
                this.currentCommuRank.transform.Find("Score_text").GetComponent<Text>().text = this.bestTiming.GetStringForTiming();
            }
            else
            {
                this.currentCommuRank.transform.Find("Score_text").GetComponent<Text>().text = this.highscore.ToString();
            }
            this.currentCommuRank.transform.Find("Try_text").GetComponent<Text>().text = this.tryCount.ToString();
        } else
        {
            this.worldBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(-113, -230);
            this.commuBtn.GetComponent<RectTransform>().anchoredPosition = new Vector3(133, -230);
        }

        this.commuLeaderboardPanel.SetActive(true);
    }
    

    public void SwitchToCommu()
    {
        this.worldLeaderboardPanel.SetActive(false);
        this.currentWorldRank.SetActive(false);
        // The community Back image being enabled is what fetchCommuLeaderboard checks before it
        // may build rows.
        this.worldBtn.transform.Find("Back").GetComponent<Image>().enabled = false;
        this.commuBtn.transform.Find("Back").GetComponent<Image>().enabled = true;

        // Titles switch to time only in time attack and are never switched back here.
        if (this.isTA)
        {
            this.scoreTitle.SetActive(false);
            this.timeTitle.SetActive(true);
        }

        PlayerData playerData = new PlayerData();
        playerData.Load();
        // Without a saved streamer the add button shows and nothing is fetched; an empty name and
        // a null name are treated the same.
        if (playerData.streamer == "" || playerData.streamer == null)
        {
            this.addCommuBtn.SetActive(true);
            this.commuName.SetActive(false);
            return;
        } else
        {
            this.addCommuBtn.SetActive(false);
            this.commuName.SetActive(true);
        }

        // The first visit fetches behind the loading indicator; later visits reuse the built rows
        // and restore the fallback row as last decided.
        if (this.commuLeaderboard == null)
        {
            this.loading.SetActive(true);
            StartCoroutine(this.fetchCommuLeaderboard());
        }
        else
        {
            this.currentCommuRank.SetActive(this.currentCommuRankVisible);
            this.commuLeaderboardPanel.SetActive(true);
        }
    }

    IEnumerator fetchCommuLeaderboard()
    {
        UnityWebRequest www;
        // Community endpoints differ by mode and take the level id, which is -1 for infinity.
        if (this.isTA)
        {
            www = WebCalls.GetLeaderBoardCommuTA(this.levelId);
        } else
        {
            www = WebCalls.GetLeaderBoardCommu(this.levelId);
        }
        yield return www.SendWebRequest();

        // Only a 200 response hides the loading indicator; any other code is logged before the
        // request is disposed.
        if (www.responseCode == 200)
        {
            this.loading.SetActive(false);
            // A second press before the answer starts a second fetch, and the player may have
            // switched tabs: only the first answer builds the rows, and only while its tab is
            // shown; otherwise the list stays null and the next switch fetches it again.
            if (this.commuLeaderboard == null && this.commuBtn.transform.Find("Back").GetComponent<Image>().enabled)
            {
                this.commuLeaderboard = JsonHelper.FromJson<Leaderboard>(www.downloadHandler.text);
                this.refreshCommuLeaderboard();
            }
        }
        else
        {
            Debug.LogError(www.responseCode);
        }
        www.Dispose();
    }

    public void SwitchToWorld()
    {
        // The community name and add button belong to the community tab, so leaving it hides them.
        this.commuName.SetActive(false);
        this.addCommuBtn.SetActive(false);
        this.commuLeaderboardPanel.SetActive(false);
        this.currentCommuRank.SetActive(false);
        this.commuBtn.transform.Find("Back").GetComponent<Image>().enabled = false;
        this.worldBtn.transform.Find("Back").GetComponent<Image>().enabled = true;

        if (this.isTA)
        {
            this.scoreTitle.SetActive(false);
            this.timeTitle.SetActive(true);
        }

        // As for the community tab: fetch once behind the loading indicator, then reuse the cached
        // rows.
        if (this.worldLeaderboard == null)
        {
            this.loading.SetActive(true);
            StartCoroutine(this.fetchWorldLeaderboard());
        }
        else
        {
            this.currentWorldRank.SetActive(this.currentWorldRankVisible);
            this.worldLeaderboardPanel.SetActive(true);
        }
    }

    IEnumerator fetchWorldLeaderboard()
    {
        UnityWebRequest www;
        // The world endpoint is picked by mode and gets the same level id as the community one.
        if (this.isTA)
        {
            www = WebCalls.GetLeaderBoardTA(this.levelId);
        } else
        {
            www = WebCalls.GetLeaderBoard(this.levelId);
        }
        yield return www.SendWebRequest();

        if (www.responseCode == 200)
        {
            this.loading.SetActive(false);
            // As for the community list, only the first answer builds the rows, and only while
            // the world tab is shown.
            if (this.worldLeaderboard == null && this.worldBtn.transform.Find("Back").GetComponent<Image>().enabled)
            {
                this.worldLeaderboard = JsonHelper.FromJson<Leaderboard>(www.downloadHandler.text);
                this.refreshWorldLeaderboard();
            }
        }
        else
        {
            Debug.LogError(www.responseCode);
        }
        www.Dispose();
    }
}
