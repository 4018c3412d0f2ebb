using DG.Tweening;
using UnityEngine;

public class BridgeHead : MonoBehaviour
{
    public Transform myTransform;
    public BridgePoint[] points; //[0] left end, [1] right end
    public BridgeLine Line;
    public float H = 1.5f, Depth = 5;

    PolygonCollider2D myCollider;
    SpriteRenderer lineRender;

    void Awake()
    {
        myTransform = transform;
        myCollider = GetComponent<PolygonCollider2D>();
        lineRender = Line.GetComponent<SpriteRenderer>();
    }

    public void Init(bool isFirst, Vector3 pos, int index, bool isWhite)
    {
        myTransform.position = new Vector3(pos.x, 0, 0);

        // The left end meets the previous tile's right end, so the right end mirrors it and
        // neighbours meet after any number of flips. A reused tile drops its old flip first.
        float left = isFirst ? H : pos.y;
        points[0].myTransform.DOKill();
        points[1].myTransform.DOKill();
        points[0].Init(left);
        points[1].Init(-left);

        lineRender.color = StageManager.Inst.TrackColors[isWhite ? 0 : 1];
        UpdateShape();
    }

    public Vector3 GetEndPoint()
    {
        return points[1].isFliped ? points[1].GetFlipedPos() : points[1].GetDefaultPos();
    }

    public void DoFlipAll()
    {
        points[0].DoFlip();
        points[1].DoFlip();
    }

    public float GetRotation(Vector3 a, Vector3 b)
    {
        return Mathf.Atan2(b.y - a.y, b.x - a.x) * Mathf.Rad2Deg;
    }

    public bool isInclineRight()
    {
        return points[0].myTransform.position.y > points[1].myTransform.position.y;
    }

    public float GetLength(float x)
    {
        float left = points[0].myTransform.position.x, right = points[1].myTransform.position.x;
        float lowerX = isInclineRight() ? right : left;
        return Mathf.Min(Mathf.Abs(lowerX - x), right - left);
    }

    // The line and the collider (the solid quad from both ends down to Depth below them) follow
    // the points while they tween.
    void UpdateShape()
    {
        Vector3 a = points[0].myTransform.localPosition, b = points[1].myTransform.localPosition;
        float bottom = Mathf.Min(a.y, b.y) - Depth;
        myCollider.points = new Vector2[] { a, b, new Vector2(b.x, bottom), new Vector2(a.x, bottom) };

        Line.myTransform.localPosition = (a + b) / 2;
        Line.myTransform.localEulerAngles = new Vector3(0, 0, GetRotation(a, b));
        Line.myTransform.localScale = new Vector3(Vector2.Distance(a, b), 1, 1);
    }

    void Update()
    {
        UpdateShape();

        // Tiles left behind the camera are replaced at the end of the track.
        if (Camera.main.WorldToViewportPoint(points[1].myTransform.position).x < 0)
        {
            StageManager.Inst.DoDestroyAndRemove(this);
        }
    }
}
