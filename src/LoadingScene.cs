/*
 * Fades the version text, loading text and logo in over two seconds, then fades each one out over
 * two more. Only the logo's fade-out starts the next step: after a further one-second wait, the
 * "Game" scene loads asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class LoadingScene : MonoBehaviour
{
    public Image LogoImage;
    public Text VersionText, LoadingText;

    void Start()
    {
        VersionText.text = string.Format("{0}v", Application.version);
        // Zero-duration fades make all three elements transparent at once, so each fade-in starts
        // from invisible.
        LogoImage.DOFade(0, 0);
        LoadingText.DOFade(0, 0);
        VersionText.DOFade(0, 0);
        VersionText.DOFade(1, 2).OnComplete(() =>
        {
            VersionText.DOFade(0, 2);
        });
        LoadingText.DOFade(1, 2).OnComplete(() =>
        {
            LoadingText.DOFade(0, 2);
        });
        LogoImage.DOFade(1, 2).OnComplete(() =>
        {
            LogoImage.DOFade(0, 2).OnComplete(() =>
            {
                StartCoroutine(DelayStart());
            });
        });
    }

    IEnumerator DelayStart() {
        yield return new WaitForSeconds(1.0f);
       
        AsyncOperation async = SceneManager.LoadSceneAsync("Game");

        // Yields one frame at a time until the load reports done; nothing runs after the loop.
        while (!async.isDone){
            yield return null;
        }

    }

}
