/*
 * Plays sounds from serialized AudioSources. Bells are picked at random from a list, never
 * repeating the last one played.
 */
using UnityEngine;
using System.Collections.Generic;

public class Audio_SFX : MonoBehaviour
{
    [SerializeField]
    private List<AudioSource> bells;

    [SerializeField]
    private AudioSource explode;

    [SerializeField]
    private AudioSource perfect;

    [SerializeField]
    private AudioSource portal;

    private int lastBell;

    public void PlayBell()
    {
        Debug.Log("playing bell");
        // Picks random indices until one differs from the previous bell. With a single bell the
        // loop is skipped and that bell always plays.
        int random = lastBell;
        while (random == lastBell && bells.Count > 1)
            random = Random.Range(0, bells.Count);
        lastBell = random;
        bells[random].Play();
    }

    public void PlayExplode()
    {
        explode.Play();
    }

    public void PlayPerfect()
    {
        perfect.Play();
    }

    public void PlayPortal()
    {
        portal.Play();
    }
}
