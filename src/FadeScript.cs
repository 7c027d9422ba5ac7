/*
 * Fades a CanvasGroup between transparent and opaque, and Fade picks the direction from allBlack.
 * Each coroutine changes alpha by half the unscaled frame time on every frame. A full fade
 * therefore takes about two seconds, and it still runs while Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeScript : MonoBehaviour
{
    CanvasGroup canvasGroup;
    /// <summary>
    /// allBlack changes only when a fade completes. If Fade is called during a fade, it starts
    /// another coroutine in the same direction.
    /// </summary>
    bool allBlack;

    // Use this for initialization
    void Start()
    {
        canvasGroup = this.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        allBlack = false;

    }

    public void Fade()
    {
        if (!allBlack)
        {
            StartCoroutine(FadeIn());
        }
        else
        {
            StartCoroutine(FadeOut());
        }

    }

    IEnumerator FadeIn()
    {
        Debug.Log("fading into black");
        // The guard makes a fade that starts after the screen is already black finish at once,
        // without changing alpha.
        if (allBlack)
        {
            yield return null;
        }
        else
        {
            while (canvasGroup.alpha < 1)
            {
                canvasGroup.alpha += Time.unscaledDeltaTime / 2;
                yield return null;
            }
            allBlack = true;
        }
        yield return null;
    }

    

    IEnumerator FadeOut()
    {
        Debug.Log("fading out of black");
        if (!allBlack)
        {
            yield return null;
        }
        else
        {
            while (canvasGroup.alpha > 0)
            {
                canvasGroup.alpha -= Time.unscaledDeltaTime / 2;
                yield return null;
            }
            allBlack = false;
        }
        yield return null;
    }
}
