/*
 * Plays a randomly chosen clip from the list through the animated object's AudioSource, at full
 * volume, whenever an animator state is entered.
 */
using System.Collections.Generic;
using UnityEngine;

public class MakeSoundAnimation : StateMachineBehaviour
{
    public bool Loop;
    public List<AudioClip> clip;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<AudioSource>().volume = 1;
        // Integer Random.Range excludes its maximum, so 3 clips give index 0, 1 or 2.
        animator.gameObject.GetComponent<AudioSource>().clip = clip[Random.Range(0, clip.Count)];
        animator.gameObject.GetComponent<AudioSource>().loop = Loop;
        animator.gameObject.GetComponent<AudioSource>().Play();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
