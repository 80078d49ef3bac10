/*
 * Plays the looping track and a one-shot fail clip, and measures song time against the audio DSP
 * clock from when the loop last started.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip fail;
    public AudioClip loop;
    private float dspTime;

    public void PlayFailSound()
    {
        audioSource.PlayOneShot(fail);
    }

    public void PlayLoop()
    {
        if(!audioSource.isPlaying)
        {
            audioSource.clip = loop;
            // This is only reset when playback actually starts, so StopLoop must come first for
            // GetTime to restart near zero.
            dspTime = (float)AudioSettings.dspTime;
            audioSource.Play();
        }
    }

    public void StopLoop()
    {
        audioSource.Stop();
    }

    public float GetTime()
    {
        return (float)(AudioSettings.dspTime - dspTime);
    }
}
