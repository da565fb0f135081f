/*
 * Loads the three saved volume levels into their sliders and labels. On each slider change it
 * updates the label, sets the matching AudioMixer parameter in decibels and saves the value.
 * Slider values are linear, and 1 is used when nothing has been saved.
 */
using UnityEngine;
using UnityEngine.UI;
using BayatGames.SaveGameFree;
using UnityEngine.Audio;

public class SoundSettings : MonoBehaviour
{
    [SerializeField] Slider masterSlider;
    [SerializeField] Slider musicSlider;
    [SerializeField] Slider sfxSlider;
    [SerializeField] Text masterValue;
    [SerializeField] Text musicValue;
    [SerializeField] Text sfxValue;
    [SerializeField] AudioMixer audioMixer;

    void Start()
    {
        masterSlider.value = SaveGame.Load<float>("MasterVolume", 1);
        // The label shows the slider as a whole percent, truncated, so 0.756 shows 75.
        int value = (int) (masterSlider.value * 100f);
        masterValue.text = value.ToString();
        
        musicSlider.value = SaveGame.Load<float>("MusicVolume", 1);
        value = (int) (musicSlider.value * 100f);
        musicValue.text = value.ToString();

        sfxSlider.value = SaveGame.Load<float>("SFXVolume", 1);
        value = (int) (sfxSlider.value * 100f);
        sfxValue.text = value.ToString();
    }

    public void MasterVolumeChanged()
    {
        int value = (int) (masterSlider.value * 100f);
        masterValue.text = value.ToString();
        // This converts linear to decibels: 1 gives 0 dB, 0.5 gives about -6 dB and 0.1 gives -20
        // dB. Zero would give negative infinity, so -80 is used instead.
        if(masterSlider.value != 0)
            audioMixer.SetFloat("MasterVolume", Mathf.Log10(masterSlider.value) * 20f);
        else
            audioMixer.SetFloat("MasterVolume", -80);

        // The value is saved under the same key that Start reads back.
        SaveGame.Save<float>("MasterVolume", masterSlider.value);
    }

    public void MusicVolumeChanged()
    {
        int value = (int) (musicSlider.value * 100f);
        musicValue.text = value.ToString();

        if(musicSlider.value != 0)
            audioMixer.SetFloat("MusicVolume", Mathf.Log10(musicSlider.value) * 20f);
        else
            audioMixer.SetFloat("MusicVolume", -80);

        SaveGame.Save<float>("MusicVolume", musicSlider.value);
    }

    public void SFXVolumeChanged()
    {
        int value = (int) (sfxSlider.value * 100f);
        sfxValue.text = value.ToString();
        
        if(sfxSlider.value != 0)
            audioMixer.SetFloat("SFXVolume", Mathf.Log10(sfxSlider.value) * 20f);
        else
            audioMixer.SetFloat("SFXVolume", -80);

        SaveGame.Save<float>("SFXVolume", sfxSlider.value);
    }
}
