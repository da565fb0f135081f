/*
 * Serializable data holders: Leaderboard describes one ranked player row, and LevelResult holds
 * one player's stats on one level.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class Leaderboard
{
    public int rank;
    public string player;
    public int highscore;
    public float bestTime;
    public int tryCount;
}

[System.Serializable]
public class LevelResult
{
    /// <summary>
    /// Identifies the player by a UUID string.
    /// </summary>
    public string playerUuid;
    public int levelId;
    public int highscore;
    public float bestTime;
    public int tryCount;
    public int successCount;
}
