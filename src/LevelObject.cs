/*
 * Unity component holding one level's definition and progress: difficulty, patterns, music, star
 * thresholds, malus flags, availability and scores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LevelObject : MonoBehaviour
{
    public int id;
    public string levelName;
    public LevelDifficulty difficulty;
    public int highscore;
    public int lastscore;
    public int tryCount;
    public int successCount;
    public List<Pattern> patterns;
    public string musicTitle;
    public int star1;
    public int star2;
    public int star3;
    public int star4;
    /// <summary>
    /// The malus flags are independent booleans, so any combination can be set.
    /// </summary>
    public Boolean fogMalus;
    public Boolean confusionMalus;
    public Boolean slowMalus;
    public Boolean available;
    public float lastTiming;
    public float bestTiming;
    public int bestTAScore;
    
    /// <summary>
    /// Declaration order gives the underlying values EASY 0, MEDIUM 1 and HARD 2.
    /// </summary>
    public enum LevelDifficulty
    {
        EASY,
        MEDIUM,
        HARD
    }
}
