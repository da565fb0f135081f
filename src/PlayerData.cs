/*
 * Holds the local player's name, streamer and uuid and persists them. On WebGL they are three
 * PlayerPrefs strings; elsewhere they are one object stored through SaveGame under "player".
 */
using System;
using BayatGames.SaveGameFree;
using UnityEngine;

[System.Serializable]
public class PlayerData
{
    public string playerName;
    public string streamer;
    public string uuid;

    public void Load()
    {
        if (Application.platform != RuntimePlatform.WebGLPlayer)
        {
            PlayerData loadSave = SaveGame.Load<PlayerData>("player");
            // A null result leaves the current field values unchanged.
            if (loadSave != null)
            {
                playerName = loadSave.playerName;
                streamer = loadSave.streamer;
                uuid = loadSave.uuid;
            }
        }
        else
        {
            // GetString returns an empty string for a missing key, so unsaved fields become empty.
            playerName = PlayerPrefs.GetString("playerName");
            streamer = PlayerPrefs.GetString("streamer");
            uuid = PlayerPrefs.GetString("uuid");
        }
    }

    public void Save()
    {
        if (Application.platform != RuntimePlatform.WebGLPlayer)
        {
            SaveGame.Save<PlayerData>("player", this);
        }
        else
        {
            PlayerPrefs.SetString("playerName", playerName);
            PlayerPrefs.SetString("streamer", streamer);
            PlayerPrefs.SetString("uuid", uuid);
        }
    }
}
