/*
 * Cycles the SpriteRenderer's colour through ColorBox, one entry every ShuffleTime seconds,
 * restarting from the first colour on each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ShuffleColor : MonoBehaviour
{
    SpriteRenderer myImage;
    public Color[] ColorBox;
    public float ShuffleTime;
    int index;
    void Awake() {
        myImage = this.GetComponent<SpriteRenderer>();
    }
    void OnEnable()
    {
        StartCoroutine(DoShuffleColor());
    }

    IEnumerator DoShuffleColor() {
        // One wait object is reused, so ShuffleTime is read once; a change takes effect on the
        // next enable.
        WaitForSeconds t = new WaitForSeconds(ShuffleTime);
        index = 0;
        while (true)
        {
            myImage.color = ColorBox[index];
            index += 1;
            // Wraps around: with 3 colours the index runs 0, 1, 2, 0.
            if (index > ColorBox.Length - 1)
            {
                index = 0;
            }
            yield return t;
        }
        
    }
}
