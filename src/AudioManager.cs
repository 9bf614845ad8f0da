/*
 * Singleton that holds the audio on/off flags and applies them as mixer volumes. In Awake it also
 * finds the scene's Audio_SFX and Audio_Music components and stores them in static fields, so
 * other code can reach them directly.
 */
using UnityEngine;
using UnityEngine.Audio;

using ZalviZo;

public class AudioManager : Singleton<AudioManager>
{
    public static Audio_SFX SFX;
    public static Audio_Music Music;

    public AudioMixer sfxMixer;
    public AudioMixer musicMixer;

    public bool sfxIsOn;
    public bool musicIsOn;

    private void Awake()
    {
        SFX = (Audio_SFX)GameObject.FindObjectOfType(typeof(Audio_SFX));
        Music = (Audio_Music)GameObject.FindObjectOfType(typeof(Audio_Music));
    }

    public void ActivateMusic(bool activate)
    {
        musicIsOn = activate;
        // On sets the exposed mixer parameter to -5 dB. Off sets -80 dB, the mixer's floor, which
        // silences the group.
        if (activate)
            musicMixer.SetFloat("musicVol", -5.0f);
        else
            musicMixer.SetFloat("musicVol", -80.0f);
    }

    public void ActivateSFX(bool activate)
    {
        sfxIsOn = activate;
        if (activate)
            sfxMixer.SetFloat("sfxVol", -5.0f);
        else
            sfxMixer.SetFloat("sfxVol", -80.0f);
    }
}
