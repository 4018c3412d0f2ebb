/*
 * Animates a menu character. DoMainPanelAnimation slides it between two fixed points and then
 * turns on a small random wander of its Body child. DOStartGameAnimation flies it off with a
 * back-eased move, raises GameManager.OnStartGame half a real-time second later and hides the
 * object. Update either eases Body back to its local origin or steps the wander. The wander heads
 * for one of four randomly sized corner targets and picks new ones on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class MainCharacter : MonoBehaviour
{
    public Transform myTransform, Body;
    private bool startRandomMove;
    public float targetXLeft, targetXRight, targetYUp, targetYDown;
    private bool MovingRight, MovingDown;
    /// <summary>
    /// Panel animation snaps to MainCharacterMainStart and tweens to MainCharacterMainEnd;
    /// MainCharacterStartGameEnd is the exit target of the start-game move.
    /// </summary>
    private Vector2 MainCharacterMainStart = new Vector2(-11, -17);
    private Vector2 MainCharacterMainEnd = new Vector2(-4, -2);
    private Vector2 MainCharacterStartGameEnd = new Vector2(17, 25);

    /// <summary>
    /// moveSpeed is in local units per second. The offsets bound the wander: with 0.1, each target
    /// lies between 0.05 and 0.1 from centre on each axis.
    /// </summary>
    private float moveSpeed = 0.15f,
        RandomMoveYOffset = 0.1f,
        RandomMoveXOffset = 0.1f;
    void Awake()
    {
        myTransform = transform;
        Body = myTransform.Find("Body");
        startRandomMove = false;
    }

    public void DOStartGameAnimation() {
        startRandomMove = false;
        gameObject.SetActive(true);
        // DOKill(false) stops a running move without completing it, so a pending panel OnComplete
        // cannot switch the wander back on.
        myTransform.DOKill(false);
        myTransform.DOMove(MainCharacterStartGameEnd, 1.0f).SetEase(Ease.InBack).OnComplete(() =>
        {
            DODelayStart();
        });
    }

    void DODelayStart() {
        StartCoroutine(DelayStart());
    }

    IEnumerator DelayStart() {
        // Realtime wait ignores Time.timeScale, so the start fires even with time scaled to zero.
        yield return new WaitForSecondsRealtime(0.5f);
        GameManager.OnStartGame();
        gameObject.SetActive(false);
    }
    public void DoMainPanelAnimation() {

        startRandomMove = false;
        gameObject.SetActive(true);
        myTransform.DOKill(false);
        myTransform.position = MainCharacterMainStart;
        myTransform.DOMove(MainCharacterMainEnd, 0.6f).
            SetDelay(0.3f).OnComplete(()=> {
                startRandomMove = true;
            });
    }

    public void SettingRandomMove() {
        // Integer Random.Range(0, 2) yields 0 or 1, so each direction is a coin flip.
        MovingRight = Random.Range(0, 2).Equals(0);
        MovingDown = Random.Range(0, 2).Equals(0);
        ResetMovePoss();
    }

    public void DoRandomMove()
    {
        Vector2 target = new Vector2(MovingRight ? targetXRight : targetXLeft, MovingDown ? targetYDown : targetYUp);
        // Within 0.02 of the target, each axis flips with 50% chance and fresh magnitudes are
        // drawn. If neither axis flips, Body heads to a new point in the same quadrant.
        if (Vector2.Distance(Body.localPosition, target) >= 0.02f)
        {
            Body.localPosition = Vector2.MoveTowards(Body.localPosition, target, Time.deltaTime * moveSpeed);
            return;
        }
        else {
            if (Random.Range(0, 2).Equals(0))
            {
                MovingRight = !MovingRight;
            }
            if (Random.Range(0, 2).Equals(0))
            {
                MovingDown = !MovingDown;
            }
            ResetMovePoss();
        }
    }
    void ResetMovePoss() {
        // Each target is its offset times a factor in [0.5, 1]; up and right are positive, down
        // and left negative.
        targetYUp = RandomMoveYOffset * Random.Range(0.5f, 1);
        targetYDown = -RandomMoveYOffset * Random.Range(0.5f, 1);
        targetXLeft = -RandomMoveXOffset * Random.Range(0.5f, 1);
        targetXRight = RandomMoveXOffset * Random.Range(0.5f, 1);
    }

    void Update(){
        if (!startRandomMove) {
            // While random motion is off, the body eases back to centre.
            Body.localPosition = Vector2.Lerp(Body.localPosition, Vector2.zero, Time.deltaTime * 11.0f);
        }
        else
            DoRandomMove();
    }
}
