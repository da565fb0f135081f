/*
 * Keeps the campaign levels, the selected level and the endless and time-attack records in memory,
 * and moves them to and from storage. On WebGL each value is its own PlayerPrefs entry whose key
 * ends in the level id. On other platforms a level is one LevelSave stored through SaveGame under
 * "level" plus its id, and the endless mode uses "levelInfinity". LoadLevels copies stored values
 * onto the LevelObject entries, and LevelFinished unlocks and saves the next one.
 */
using BayatGames.SaveGameFree;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Selection uses list position (SelectLevel, GetNextLevel, LevelFinished), while GetLevelById
    /// and SaveLevel match the id field, so they agree only while each entry's id equals its index.
    /// </summary>
    [SerializeField] List<LevelObject> levels;
    [SerializeField] private LevelObject[] easyPatterns;
    [SerializeField] private LevelObject[] mediumPatterns;
    [SerializeField] private LevelObject[] hardPatterns;
    [SerializeField] private LevelObject levelPrefab;

    public int infinityLastscore;
    public int infinityHighscore;
    public int infinityTryCount;
    public int timeAttackBestScore;
    /// <summary>
    /// Stays -1 when LoadLevels finds no stored time-attack timing.
    /// </summary>
    public float timeAttackBestTiming = -1;
    /// <summary>
    /// Defaults to 0, so the first entry counts as selected before any SelectLevel call.
    /// GetCurrentLevel treats -1 as no level, and SaveLevel treats it as the endless mode.
    /// </summary>
    private int currentLevelId;

    public LevelObject GetCurrentLevel()
    {
        if (currentLevelId != -1)
            return levels[currentLevelId];
        else
            return null;
    }

    public void SelectLevel(int id)
    {
        // Only ids below the list size are taken; with 5 levels, SelectLevel(5) leaves the
        // selection as it was.
        if (id < levels.Count)
            currentLevelId = id;
    }

    public LevelObject GetLevelById(int id)
    {
        // Linear search on the id field; the first match wins, and an unknown id gives null.
        for (int i = 0; i < levels.Count; i++)
        {
            if (levels[i].id == id)
                return levels[i];
        }
        return null;
    }

    public LevelObject GetNextLevel()
    {
        // With 3 levels and index 2 selected, 3 < 3 fails and the method returns null.
        if (currentLevelId + 1 < levels.Count)
            return levels[currentLevelId + 1];
        else
            return null;
    }

    public void LevelFinished()
    {
        // Finishing the last level unlocks and saves nothing.
        if (currentLevelId + 1 < levels.Count)
        {
            levels[currentLevelId + 1].available = true;
            SaveLevel(currentLevelId + 1);
        }
    }

    public LevelObject CreateLevel()
    {
        // Each call makes a new instance at the origin, and nothing here destroys it.
        LevelObject level = Instantiate(levelPrefab, Vector3.zero, Quaternion.identity);
        return level;
    }

    public LevelObject LoadLevelFromPath(string path)
    {
        FileInfo info = new FileInfo(path);
        // Only the last dot starts the extension, so "lvl.v2.prefab" loads resource "lvl.v2".
        string fileName = Path.GetFileNameWithoutExtension(info.Name);
        // The comparison is case-sensitive, so a .Prefab file returns null. The directory part of
        // path is ignored, and the prefab is loaded from Resources by bare name.
        if (info.Extension == ".prefab")
        {
            // If no resource has that name, Resources.Load gives null and Instantiate throws.
            LevelObject level = Instantiate(Resources.Load<LevelObject>(fileName), Vector3.zero, Quaternion.identity);
            return level;
        }

        return null;
    }

    public LevelObject LoadLevelFromResources(string name)
    {
        LevelObject level = Instantiate(Resources.Load<LevelObject>(name), Vector3.zero, Quaternion.identity);
        return level;
    }

    public List<Pattern> GetEasyPattern()
    {
        List<Pattern> easyPatternsList = new List<Pattern>();
        for (int i = 0; i < easyPatterns.Length; i++)
        {
            // A new list is built on each call, taking only the first pattern of each entry; an
            // entry with no patterns throws. The medium and hard methods work the same way.
            easyPatternsList.Add(easyPatterns[i].patterns[0]);
        }
        return easyPatternsList;
    }

    public List<Pattern> GetMediumPattern()
    {
        List<Pattern> mediumPatternsList = new List<Pattern>();
        for (int i = 0; i < mediumPatterns.Length; i++)
        {
            mediumPatternsList.Add(mediumPatterns[i].patterns[0]);
        }
        return mediumPatternsList;
    }

    public List<Pattern> GetHardPattern()
    {
        List<Pattern> hardPatternsList = new List<Pattern>();
        for (int i = 0; i < hardPatterns.Length; i++)
        {
            hardPatternsList.Add(hardPatterns[i].patterns[0]);
        }
        return hardPatternsList;
    }

    public void LoadLevels()
    {
        // WebGL reads back the PlayerPrefs that SaveLevel and SaveLevelManager write there.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // A level is restored only when its "available" key exists; otherwise its in-memory
            // values are left as they are.
            for (int i = 0; i < levels.Count; i++)
            {
                string id = levels[i].id.ToString();
                if (PlayerPrefs.HasKey("available" + id))
                {
                    levels[i].available = PlayerPrefs.GetInt("available" + id) == 1;
                    levels[i].highscore = PlayerPrefs.GetInt("highscore" + id);
                    levels[i].bestTiming = PlayerPrefs.GetFloat("bestTiming" + id);
                    levels[i].tryCount = PlayerPrefs.GetInt("tryCount" + id);
                    levels[i].successCount = PlayerPrefs.GetInt("successCount" + id);
                    levels[i].bestTAScore = PlayerPrefs.GetInt("bestTAScore" + id);
                }
            }
            // GetInt returns 0 for a missing key, so these reset to 0 when nothing is saved. The
            // timing is guarded so that it keeps -1.
            infinityHighscore = PlayerPrefs.GetInt("highscoreInfinity");
            infinityTryCount = PlayerPrefs.GetInt("infinityTryCount");
            if (PlayerPrefs.HasKey("timeAttackBestTiming"))
            {
                timeAttackBestTiming = PlayerPrefs.GetFloat("timeAttackBestTiming");
            }
            // On WebGL, SaveLevelManager writes this score as a float, so it is read back as a
            // float and truncated.
            timeAttackBestScore = (int)PlayerPrefs.GetFloat("timeAttackBestScore");
            return;
        }
        for (int i = 0; i < levels.Count; i++)
        {

            if (SaveGame.Exists("level" + levels[i].id.ToString()))
            {
                LevelSave value = SaveGame.Load<LevelSave>("level" + levels[i].id.ToString());
                levels[i].available = value.available;
                levels[i].highscore = value.highscore;
                levels[i].bestTiming = value.bestTiming;
                levels[i].tryCount = value.tryCount;
                levels[i].successCount = value.successCount;
                levels[i].bestTAScore = value.bestTAScore;
            }
        }

        // Unlike the per-level data, a missing endless save resets both values to 0.
        if (SaveGame.Exists("levelInfinity"))
        {
            LevelSave value = SaveGame.Load<LevelSave>("levelInfinity");
            infinityHighscore = value.highscore;
            infinityTryCount = value.tryCount;
        }
        else
        {
            infinityHighscore = 0;
            infinityTryCount = 0;
        }

        if (SaveGame.Exists("timeAttackBestTiming"))
        {
            timeAttackBestTiming = SaveGame.Load<float>("timeAttackBestTiming");
        }
        if (SaveGame.Exists("timeAttackBestScore"))
        {
            timeAttackBestScore = SaveGame.Load<int>("timeAttackBestScore");
        }
    }

    public void SaveLevel(int id)
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            if (id != -1)//save the current level
            {
                // id must match some level's id field; otherwise webLevel is null and the next
                // line throws.
                LevelObject webLevel = GetLevelById(id);
                PlayerPrefs.SetInt("highscore" + id.ToString(), webLevel.highscore);
                // Stored as 1 or 0, which LoadLevels reads back with its == 1 test.
                PlayerPrefs.SetInt("available" + id.ToString(), Convert.ToInt32(webLevel.available));
                PlayerPrefs.SetFloat("bestTiming" + id.ToString(), webLevel.bestTiming);
                PlayerPrefs.SetInt("successCount" + id.ToString(), webLevel.successCount);
                PlayerPrefs.SetInt("tryCount" + id.ToString(), webLevel.tryCount);
                PlayerPrefs.SetInt("bestTAScore" + id.ToString(), webLevel.bestTAScore);
            }
            else//save the infinity mode
            {
                PlayerPrefs.SetInt("highscoreInfinity", infinityHighscore);
                PlayerPrefs.SetInt("infinityTryCount", infinityTryCount);
            }
            return;
        }
        LevelSave save = new LevelSave();
        if (id != -1)//save the current level
        {
            LevelObject level = GetLevelById(id);
            save.id = level.id;
            save.highscore = level.highscore;
            save.available = level.available;
            save.bestTiming = level.bestTiming;
            save.successCount = level.successCount;
            save.tryCount = level.tryCount;
            save.bestTAScore = level.bestTAScore;
            SaveGame.Save<LevelSave>("level" + save.id.ToString(), save);
        }
        else//save the infinity mode
        {
            // The endless save sets only id, highscore and tryCount.
            save.id = -1;
            save.highscore = infinityHighscore;
            save.tryCount = infinityTryCount;
            SaveGame.Save<LevelSave>("levelInfinity", save);
        }
    }

    public void SaveCurrentLevel()
    {
        // When currentLevelId is -1, this saves the endless mode instead of a level.
        SaveLevel(currentLevelId);
    }

    public void SaveLevelManager()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            PlayerPrefs.SetFloat("timeAttackBestTiming", timeAttackBestTiming);
            PlayerPrefs.SetFloat("timeAttackBestScore", timeAttackBestScore);
            return;
        }
        SaveGame.Save<float>("timeAttackBestTiming", timeAttackBestTiming);
        SaveGame.Save<int>("timeAttackBestScore", timeAttackBestScore);
    }

    public void ClearLevelsTiming()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            // Resets lastTiming in memory only; nothing here saves it.
            levels[i].lastTiming = 0;
        }
    }
}
