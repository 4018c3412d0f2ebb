/*
 * Scrolls a background sprite left at a speed derived from the front character's horizontal
 * velocity, slower for furniture. Once the sprite passes the manager's DestroyLocalX,
 * BackGroundManager removes it.
 */
using UnityEngine;
using DG.Tweening;
public class MountainObject : MonoBehaviour
{
    public Transform myTransform;
    public SpriteRenderer myRender;
    public bool isFurniture;
    float Speed;
    public float myDisatance;
    void Awake()
    {
        myTransform = transform;
        myRender = myTransform.Find("Body").GetComponent<SpriteRenderer>();
    }
    void Update()
    {
        // With no character there is no movement at all, since CheckDestroy is skipped too.
        if (!StageManager.Inst.HasCharacter())
            return;
        PlayerObject front = StageManager.Inst.GetCurrentFrontCharacter();
        if (front == null)
            return;
        // Parallax divisor: at velocity 8, furniture moves 0.32 units/s and other pieces about
        // 0.27. A leftward velocity gives a negative speed, so the object drifts right.
        Speed = front.myRig.velocity.x / (isFurniture ? 25 : 30);
        CheckDestroy();
    }

    public void Init(Color col) {
        myRender.color = col;
    }

    void CheckDestroy()
    {
        myTransform.Translate(Vector3.left * (Time.deltaTime * Speed));
        
        if (myTransform.localPosition.x < BackGroundManager.Instance.DestroyLocalX)
        {
            DoDestroy();
        }
    }

    public void DoColor(Color col, float t)
    {
        // SetUpdate(true) makes the colour tween ignore Time.timeScale.
        myRender.DOColor(col, t).SetUpdate(true);
    }

    void DoDestroy()
    {
        BackGroundManager.Instance.DoDestroyAndRemove(this);
    }
}
