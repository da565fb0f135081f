/*
 * Stops the object's AudioSource as soon as it wakes and later, on StartMusic, plays its clip from
 * 14 seconds in.
 */
using UnityEngine;

public class EndLevelController : MonoBehaviour
{
    private AudioSource audioSource;

    void Awake()
    {
        this.audioSource = GetComponent<AudioSource>();
        this.audioSource.Stop();
    }

    public void StartMusic() {
        this.audioSource.time = 14f;
        this.audioSource.Play();
    }
}
