/*
 * Holds the level music silent from Awake and plays or stops it only on request.
 */
using UnityEngine;

public class StartLevelController : MonoBehaviour
{
    AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Stopping here stops any play-on-awake start, so the music waits for StartMusic.
        audioSource.Stop();
    }

    public void StartMusic()
    {
        audioSource.Play();
    }

    public void StopMusic()
    {
        audioSource.Stop();
    }
}
