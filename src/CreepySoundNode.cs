/*
 * Plays a random clip from Sound on this object's AudioSource, either looped from the start or as
 * random one-shots. Sound must not be empty, since a clip is picked by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreepySoundNode : MonoBehaviour
{
    public List<AudioClip> Sound;
    public bool Loop;
    public float ChanceOfPlay;
    private AudioSource audio;

    // Start is called before the first frame update
    void Start()
    {
        audio = this.gameObject.GetComponent<AudioSource>();
        audio.clip = Sound[Random.Range(0, Sound.Count)];
        audio.loop = Loop;
        
        if (Loop)
        {
            audio.Play();
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Rolls once per frame while silent, so the rate depends on frame rate: with ChanceOfPlay
        // 0.01 at 60 fps a new clip starts after about 100 frames, roughly 1.7 seconds.
        if (!Loop && !audio.isPlaying && Random.value <= ChanceOfPlay)
        {
            audio.clip = Sound[Random.Range(0, Sound.Count)];
            audio.Play();
        }
    }
}
