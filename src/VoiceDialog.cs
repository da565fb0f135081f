/*
 * Pairs a voice clip with the subtitle that shows its localized text.
 */
using UnityEngine;

[System.Serializable]
public class VoiceDialog
{
    public AudioClip audio;
    public Subtitle subtitle;
}
