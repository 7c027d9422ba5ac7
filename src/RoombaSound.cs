/*
 * Switches the inherited audio source between looping moving and alert clips. A clip is restarted
 * only when it differs from the current one, so these methods can be called every frame without
 * restarting playback.
 */
using UnityEngine;
using NarrativeSystem;
using UnityEngine.UI;

public class RoombaSound : PlaySound
{
    public AudioClip MovingSound;
    public AudioClip AlertSound;

    public void StartMovingSound()
    {
        if (source.clip != MovingSound)
        {
            source.Stop();
            source.clip = MovingSound;
            source.loop = true;
            source.Play();
        }
    }

    public void StartAlertSound()
    {
        if (source.clip != AlertSound)
        {
            source.Stop();
            source.clip = AlertSound;
            source.loop = true;
            source.Play();
        }
    }
}
