/*
 * Serves the music tracks assigned in the inspector by title. It can list every title in array
 * order or return one track with its clip and bpm.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    [SerializeField] private Music[] musics;

    public string[] GetMusicTitles()
    {
        string[] output = new string[musics.Length];
        for (int i = 0; i < musics.Length; i++)
        {
            output[i] = musics[i].title;
        }
        return output;
    }

    public Music GetMusic(string title)
    {
        for (int i = 0; i < musics.Length; i++)
        {
            // Exact, case-sensitive match where the first duplicate wins; an unknown title logs an
            // error and returns null.
            if (title == musics[i].title)
            {
                return musics[i];
            }
        }
        Debug.LogError($"The title : {title} doesn't exists");
        return null;
    }

    [System.Serializable]
    public class Music
    {
        public string title;
        public AudioClip audioClip;
        public int bpm;
    }
}
