/*
 * Lets one UI button turn either music or sound effects on or off through the shared AudioManager,
 * with isMusic choosing which. Each click flips the flag and then saves the game. The click does
 * not set the icon. Instead, Update reads the manager's flag every frame and shows the Enabled or
 * Disabled sprite, so the icon also follows changes made elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalviZo;

public class AudioButtonToggle : MonoBehaviour
{
    public Image image;
    public Sprite Enabled;
    public Sprite Disabled;
    public bool isMusic;

    void Start()
    {
    }

    public void OnClick()
    {
        if (isMusic)
        {
            Singleton<AudioManager>.Instance.ActivateMusic(!Singleton<AudioManager>.Instance.musicIsOn);
        }
        else
        {
            Singleton<AudioManager>.Instance.ActivateSFX(!Singleton<AudioManager>.Instance.sfxIsOn);
        }
        Singleton<SaveLoad>.Instance.SaveGame();
    }

    private void Update()
    {
        if (isMusic)
        {
            if(Singleton<AudioManager>.Instance.musicIsOn)
            {
                image.sprite = Enabled;
            }
            else
            {
                image.sprite = Disabled;
            }
        }
        else
        {
            if (Singleton<AudioManager>.Instance.sfxIsOn)
            {
                image.sprite = Enabled;
            }
            else
            {
                image.sprite = Disabled;
            }
        }
    }
}
