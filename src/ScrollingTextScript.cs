/*
 * Types a string into a TextMeshProUGUI object one step every 0.01 s, after first waiting for the
 * length of the toWaitFor clip. A tag in angle brackets is passed through SpriteTranslator and
 * appended in a single step. During scrolling, the text's named submesh children have their
 * offsets reset. Start must run before beginScroll, because it sets waitTime and the translator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ScrollingTextScript : MonoBehaviour
{
    public AnimationClip toWaitFor;

    public bool isScrolling = false;

    SpriteTranslator spriteTranslator;

    private float waitTime;
    // Start is called before the first frame update
    void Start()
    {
        // The wait before typing matches the length of the clip.
        waitTime = toWaitFor.length;
        isScrolling = true;
        spriteTranslator = new SpriteTranslator();
    }

    public void beginScroll(string text, GameObject whereTo)
    {
        Debug.LogWarning("Scrolling text");
        isScrolling = true;
        StartCoroutine(ScrollText(text, whereTo));

    }

    IEnumerator ScrollText(string toScroll, GameObject whereTo)
    {
        whereTo.GetComponent<TextMeshProUGUI>().text = string.Empty;
        // Clearing the text first and then waiting keeps the box empty until the wait is over.
        yield return new WaitForSeconds(waitTime);
        int i = 0;
        bool changed = false;

        while (i < toScroll.Length)
        {
            if (whereTo.transform.childCount > 0 && !changed)
            {
                // Submesh children appear once text needs them, so they are checked on each step:
                // the font submesh is stretched to fill its parent, and the sprite submesh gets
                // fixed offsets.
                foreach (Transform child in whereTo.transform)
                {
                    Debug.LogWarning(child.gameObject.name);
                    if (child.gameObject.name == "TMP SubMeshUI [Nunito-Regular SDF Material + LiberationSans SDF Atlas]")
                    {
                        RectTransform rectTrans = child.GetComponent<RectTransform>();
                        rectTrans.offsetMax = new Vector2(0, 0); //set right, top
                        rectTrans.offsetMin = new Vector2(0, 0); //set left, bottom
                    }


                    if (child.gameObject.name == "TMP SubMeshUI [TextMeshPro/Sprite]")
                    {
                        RectTransform rectTransSprites = child.GetComponent<RectTransform>();
                        rectTransSprites.offsetMax = new Vector2(50, 0); // right, top
                        rectTransSprites.offsetMin = new Vector2(0, 30);  //left, bottom
                    }
                }
            }
            if ("" + toScroll[i] == "<")
            {
                // Appends a whole tag in one step: for "ab<x>c" at i = 2, endPos is 4, between is
                // "<x>", and i then jumps to 5.
                int endPos = toScroll.IndexOf(">", i);

                string between = toScroll.Substring(i, endPos - i + 1);
                string sprite = spriteTranslator.Translate(between);
                whereTo.GetComponent<TextMeshProUGUI>().text += sprite;

                i = endPos + 1;
            }
            else
            {
                // A plain character is appended and the index advances by one.
                whereTo.GetComponent<TextMeshProUGUI>().text += toScroll[i++];
            }
            // Each character or whole tag waits at least 0.01 s, so 100 plain characters take at
            // least about 1 s.
            yield return new WaitForSeconds(0.01f);
        }

        // Cleared only when the whole string has been written.
        isScrolling = false;
    }
}
