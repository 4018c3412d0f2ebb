/*
 * Moves a point between a starting local height and its mirror across zero. The move is a short
 * tween, and isTweening stays true while that tween runs.
 */
using DG.Tweening;
using UnityEngine;

public class BridgePoint : MonoBehaviour
{
    [HideInInspector] public Transform myTransform;

    public bool isFliped;

    public float DefaultY;
    public float FlipY;

    BridgePoint TargetPoint;
    private int myIndex;

    public bool isTweening;
    private void Awake()
    {
        myTransform = transform;
    }

    public void Init(float yOffset)
    {
        myTransform.localPosition = new Vector2(myTransform.localPosition.x, yOffset);
        DefaultY = yOffset;
        // The flipped height mirrors the start: an offset of 2 gives a FlipY of -2.
        FlipY = yOffset * -1;
        isFliped = false;
    }

    public void DoFlip()
    {
        // Stops any running tween first, so a quick second flip starts from the current position
        // rather than competing with the older move.
        myTransform.DOKill();
        myTransform.DOLocalMoveY(isFliped ? DefaultY : FlipY, 0.2f).SetUpdate(true).OnStart(() =>
        {
            isTweening = true;
        }).OnComplete(() =>
        {
            isTweening = false;
        }).OnKill(()=>
        {
            isTweening = false;

        });
            
        // The tween target was chosen from the old state, so toggling only after building it keeps
        // the target and flag in step.
        isFliped = !isFliped;
    }

    public Vector3 GetDefaultPos()
    {
        // Combines world X and Z with the stored local Y value.
        return new Vector3(myTransform.position.x, DefaultY, myTransform.position.z);
    }

    public Vector3 GetFlipedPos()
    {
        return new Vector3(myTransform.position.x, FlipY, myTransform.position.z);
    }
}
