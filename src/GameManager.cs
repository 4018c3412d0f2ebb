/*
 * Runs the countdown and holds the game's shared static events: Awake subscribes ResetTime to run
 * start, checkpoint arrival and one-more, and while StartGame is true Update lowers LeftTime by
 * the frame time, plays the three-second warning once and, at zero, plays the end ring and raises
 * OnGameOver. The static helpers cover pooled despawn, integer division and an on-screen test.
 */
using EZ_Pooling;
using UnityEngine;
using UnityEngine.Events;

public class GameManager : MonoBehaviour
{
    public static UnityAction OnStartGame, OnGameOver, OnGameToHome, OnOneMore;
    public static bool StartGame;
    public static float ScreenWidth;

    // Seconds given for each checkpoint; the run ends when they run out.
    public float LimitTime = 20;
    public float LeftTime;
    bool didLeft3Sec;

    void Awake()
    {
        ScreenWidth = Screen.width;

        OnStartGame += ResetTime;
        StageManager.OnArrviedCheckPoint += ResetTime;
        OnOneMore += ResetTime;
    }

    void ResetTime()
    {
        LeftTime = LimitTime;
        didLeft3Sec = false;
    }

    void Update()
    {
        if (!StartGame)
            return;

        LeftTime -= Time.deltaTime;

        if (!didLeft3Sec && LeftTime <= 3)
        {
            didLeft3Sec = true;
            SoundManager.Instance.OnLeft3Sec();
        }

        if (LeftTime <= 0)
        {
            SoundManager.Instance.OnEndRing();
            OnGameOver();
        }
    }

    public static void SetDespawn(Transform target)
    {
        EZ_PoolManager.Despawn(target);
    }

    public static int returnInvideIndex(int value, int divide)
    {
        // Truncates: 7 and 2 give 3.
        return value / divide;
    }

    public static bool CheckVisibleInScreen(Vector3 pos)
    {
        Vector3 viewPos = Camera.main.WorldToViewportPoint(pos);
        return viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1;
    }
}
