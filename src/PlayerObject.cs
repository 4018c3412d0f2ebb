/*
 * A physics character whose behaviour is chosen by myStats. Spawn, respawn and level-up spawn play
 * a tween arc on the Body child and end in InitDefault, which sets NORMAL. Level-up despawn flings
 * the body up under gravity until it drops below y -9 and is despawned. Update raycasts down to
 * the ground mask, snaps the character above the hit and derives a signed push from the bridge
 * beneath. FixedUpdate applies that push in NORMAL, and in other states follows or chases the
 * front character. Sprites come from StageManager's sprite pack at MyLevelIndex.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PlayerObject : MonoBehaviour
{
    [HideInInspector]
    public Transform myTransform;
    [HideInInspector]
    public Rigidbody2D myRig;
    public Transform Particle;
    public CharacterStats myStats;
    public CharacterLevel myChrLevel;
    public int MyLevelIndex;
    SpriteRenderer myRender;
    [HideInInspector]
    public Transform myBody;
    /// <summary>
    /// AccelSpeed scales bridge length into force; MaxSpeed caps horizontal velocity in NORMAL;
    /// MaxSpeedOnReset is the chase velocity in RESET_POSITION.
    /// </summary>
    float AccelSpeed = 100;
    float MaxSpeed = 8;
    float HoverYOffset = 0.5f;
    float CurrentSpeed, CurrentX, DefaultLocalY;
    float MaxSpeedOnReset = 13;
    float RotSpeed = 70;
    BridgeHead CurrentAttachedBridge;
    bool isInclineRight;
    bool isTouchingGround;
    /// <summary>
    /// Spawns start Body at local y -10. aniTime and aniDownTime are the rise and fall durations,
    /// so a spawn arc lasts 1 second.
    /// </summary>
    float bottomYOffset = -10, topYOffset = 3, aniTime = 0.6f, aniDownTime = 0.4f;
    float ResetYUp = 7.0f;
    public bool isFront;
    Vector2 tempSpawningPos;
    Vector3 RandomOffsetPos;
    float randomAniTime = 1;
    BridgeHead lastestUsedBridgeHead;

    void Awake()
    {
        myTransform = transform;
        myBody = myTransform.Find("Body");
        DefaultLocalY = myBody.localPosition.y;
        myRender = myBody.GetComponent<SpriteRenderer>();
        myRig = GetComponent<Rigidbody2D>();
        isTouchingGround = false;
    }

    public void InitSpawn(Vector2 pos)
    {
        myRig.gravityScale = 0;
        myStats = CharacterStats.SPAWNING;
        // The sprite comes from MyLevelIndex, so SetMyLevel must run first or the previous level's
        // art is used.
        myRender.sprite = GetSpawningSprite();
        tempSpawningPos = pos; 
        RandomOffsetPos = GetRandomOffset();
        // Body starts 7 times larger and 7.5 units left. Scale and x settle over 1.0 s while y
        // rises for 0.6 s and falls for 0.4 s, so all three tweens end together.
        myBody.localScale = new Vector2(7.0f, 7.0f);
        myBody.localPosition = new Vector2(-7.5f, bottomYOffset);
        myBody.DOScale(Vector2.one, aniTime + aniDownTime);
        myBody.DOLocalMoveX(0, aniTime + aniDownTime).SetEase(Ease.Linear);
        myBody.DOLocalMoveY(tempSpawningPos.y + (topYOffset + Random.Range(1.0f, 3.0f)), aniTime).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            myBody.DOLocalMoveY(DefaultLocalY, aniDownTime).SetEase(Ease.InQuad).OnComplete(()=> {
                InitDefault();
            });
        });
    }

    public void SetMyLevel(CharacterLevel lev) {
        myChrLevel = lev;
        MyLevelIndex = (int)myChrLevel;
        // Higher levels draw on top: index 0 sorts at -5, index 3 at -2.
        myRender.sortingOrder = -5 + (MyLevelIndex);
        StageManager.Inst.AddTypeCount(MyLevelIndex);
    }

    public void OnSpawned() {
        DoDynamic();
    }

    public void DoDynamic() {
        myRig.bodyType = RigidbodyType2D.Dynamic;
    }

    public void DoStatic()
    {
        myRig.bodyType = RigidbodyType2D.Static;
    }
    public void OnDespawned()
    {
        // Stops a pending DelayBounce so it cannot fire after despawn.
        StopAllCoroutines();
        StageManager.Inst.RemoveTypeCount(MyLevelIndex);
        StageManager.Inst.minimapController.SetVisibleCharacterText();
        StageManager.Inst.RemoveOnList(this);
    }
    public void InitDefault()
    {
        myRig.gravityScale = 0;
        myStats = CharacterStats.NORMAL;
        myRender.sprite = GetDefaultSprite();
        myBody.localEulerAngles = Vector2.zero;
        myBody.localPosition = new Vector2(0, DefaultLocalY);
    }
    public void InitRespawn(Vector2 pos) {
        RandomOffsetPos = GetRandomOffset();
        // The offset is between -1 and 0 on x, placing the character up to a unit behind the given
        // point.
        myTransform.position = (Vector3)pos + RandomOffsetPos;
        myStats = CharacterStats.RESPAWN;
        myRender.sprite = GetResetSprite();
        myBody.localPosition = new Vector2(Random.Range(-15.0f,-20.0f), myBody.localPosition.y);
        // Rise and fall split randomAniTime evenly, 0.5 s each, while x slides to 0 over the full
        // second.
        float TopTime = randomAniTime * 0.5f, BodyDown = randomAniTime * 0.5f;
        myBody.DOLocalMoveX(0, randomAniTime).SetEase(Ease.Linear);
        myBody.DOLocalMoveY(myBody.localPosition.y + (ResetYUp + Random.Range(1.0f, 3.0f)), TopTime).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            myBody.DOLocalMoveY(DefaultLocalY, BodyDown).SetEase(Ease.InQuad).OnComplete(() =>
            {
                SoundManager.Instance.OnLevelUpSpawned();
                InitDefault();
            });
        });
    }

    public void DoResetPosition(Vector2 startPos) {
        // Off-screen characters are despawned instead of spun back.
        if (!isVisible()) {
            GameManager.SetDespawn(myTransform);
            return;
        }
        SoundManager.Instance.OnCharacterSpin();
        myStats = CharacterStats.RESET_POSITION;
        myRender.sprite = GetResetSprite();
    }


    public void InitLevelUpSpawn()
    {
        RandomOffsetPos = GetRandomOffset();
        myStats = CharacterStats.LEVELUP_SPAWN;
        myRender.sprite = GetResetSprite();
        myBody.localPosition = new Vector2(Random.Range(-15.0f, -20.0f), myBody.localPosition.y);
        float TopTime = randomAniTime * 0.5f, BodyDown = randomAniTime * 0.5f;
        myBody.DOLocalMoveX(0, randomAniTime).SetEase(Ease.Linear);
        myBody.DOLocalMoveY(myBody.localPosition.y + (ResetYUp + Random.Range(1.0f, 3.0f)), TopTime).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            myBody.DOLocalMoveY(DefaultLocalY, BodyDown).SetEase(Ease.InQuad).OnComplete(() =>
            {
                SoundManager.Instance.OnLevelUpSpawned();
                InitDefault();
            });
        });
    }

    public void InitLevelUpDespawn()
    {
        StartCoroutine("DelayBounce");
    }

    IEnumerator DelayBounce() {
        // Waits randomAniTime, the same 1 s a level-up spawn arc takes.
        yield return new WaitForSeconds(randomAniTime);
        DoBounce();
    }

    public void DoBounce()
    {
        myStats = CharacterStats.LEVELUP_DESPAWN;
        myRender.sprite = GetResetSprite();
        // -10 puts it behind every levelled character, whose lowest order is -5.
        myRender.sortingOrder = -10;
        // An impulse of x in [-10, 10] and y in [10, 15], under gravity 3, throws it up and out;
        // FixedUpdate despawns it below y -9.
        float X = Random.Range(-10.0f,10.0f);
        float Y= Random.Range(10.0f,15.0f);
        Vector2 AddUp = new Vector2(X, Y);
        myRig.gravityScale = 3;
        myRig.AddForce(AddUp,ForceMode2D.Impulse);
    }

    void FixedUpdate()
    {
        switch (myStats)
        {
            case CharacterStats.NORMAL:
                // With no ground under it, no force is applied.
                if (!isTouchingGround)
                {
                    return;
                }
                myRig.AddForce(new Vector2(CurrentSpeed, 0));
                // The clamp also zeroes y velocity, e.g. (9.5, 1) becomes (8, 0); Update keeps
                // height by snapping to the ground.
                if (myRig.velocity.x > MaxSpeed)
                {
                    myRig.velocity = new Vector2(MaxSpeed, 0);
                }else if (myRig.velocity.x < -MaxSpeed)
                {
                    myRig.velocity = new Vector2(-MaxSpeed, 0);
                }
                // x 0 acts as a left wall: a character at or behind it is placed at 0 and given 2
                // units/s to the right.
                if (myTransform.position.x <= 0)
                {
                    myTransform.position = new Vector2(0, myTransform.position.y);
                    myRig.velocity = new Vector2(2, 0);
                }
                break;
            case CharacterStats.SPAWNING:
                Vector3 SpawningTarget = GetTargetTransform();
                myTransform.position = SpawningTarget + RandomOffsetPos;
                break;
            case CharacterStats.RESET_POSITION:
                Vector3 targetPos = GetTargetTransform();
                // More than 0.3 behind the target it is driven at 13; within that it returns to
                // NORMAL through InitDefault.
                bool isBehindTarget = targetPos.x - myTransform.position.x > 0.3f;
                myBody.localPosition = Vector2.zero;
                if (isBehindTarget)
                { 
                    myRig.velocity = new Vector2(MaxSpeedOnReset, 0);
                }
                else
                {
                    InitDefault();
                }
                break;
            case CharacterStats.LEVELUP_SPAWN:
                Vector3 Target = GetTargetTransform();
                myTransform.position = Target + RandomOffsetPos;
                break;
            case CharacterStats.LEVELUP_DESPAWN:
                // The rotation is per physics step, so the spin rate depends on the fixed
                // timestep.
                myBody.Rotate(Vector3.forward * -RotSpeed);
                if (myTransform.position.y < -9.0f) {
                    GameManager.SetDespawn(myTransform);
                }
                break;
            case CharacterStats.RESPAWN:
                myBody.Rotate(Vector3.forward * -RotSpeed);
                break;
        }
    }

    Vector3 GetTargetTransform() {
        Vector3 Target = StageManager.Inst.GetCurrentFrontCharacter().myTransform.position;
        // If the front character has fallen below y -1, followers aim at the current checkpoint at
        // height 1 instead.
        if (Target.y < -1.0f) {
            Target = new Vector3(StageManager.Inst.minimapController.CurrentCheckPointX, 1.0f ,0);
        }
        return Target;
    }

    void Update()
    {
        // Spawning and flung-off characters skip ground snapping, so their tweened or ballistic
        // motion is not overwritten.
        if (myStats.Equals(CharacterStats.SPAWNING) || myStats.Equals(CharacterStats.LEVELUP_DESPAWN))
            return;
        RaycastHit2D hit = Physics2D.Raycast(myTransform.position, -Vector2.up, Mathf.Infinity, StageManager.Inst.GroundMask);
        isTouchingGround = hit.collider != null;
        if (!isTouchingGround)
            return;
       
        BridgeHead next = hit.collider.gameObject.GetComponent<BridgeHead>();
        // Holds the character 0.5 above the hit point, whatever its physics did this frame.
        myTransform.position = new Vector2(myTransform.position.x, hit.point.y + HoverYOffset);
        CurrentAttachedBridge = next;
        if (myStats.Equals(CharacterStats.NORMAL))
        {
            // NORMAL characters tilt to the slope between the bridge's first two points;
            // RESET_POSITION characters spin instead.
            myTransform.rotation = Quaternion.Euler(0, 0, CurrentAttachedBridge.GetRotation(CurrentAttachedBridge.points[0].myTransform.position,CurrentAttachedBridge.points[1].myTransform.position));
        }
        else if (myStats.Equals(CharacterStats.RESET_POSITION))
        {
            myBody.Rotate(Vector3.forward * -RotSpeed);
        }
        isInclineRight = CurrentAttachedBridge.isInclineRight();
        SetMySpeed(CurrentAttachedBridge.GetLength(myTransform.position.x));
        lastestUsedBridgeHead = CurrentAttachedBridge;
    }

    void SetMySpeed(float CurrentLength)
    {
        // Example: a length of 0.2 gives a force of 20. It is negated when the bridge does not
        // incline right, pushing the character left.
        CurrentSpeed = CurrentLength * AccelSpeed;
        CurrentSpeed = isInclineRight ? CurrentSpeed : -CurrentSpeed;
    }

    public bool isVisible() {
        return GameManager.CheckVisibleInScreen(myTransform.position);
    }

    Vector3 GetRandomOffset() {
        return new Vector3(Random.Range(-1.0f, 0.0f), 0, 0);
    }
    public Sprite GetDefaultSprite() {
        // Each sprite getter also shows the particle for every level except 0.
        Particle.gameObject.SetActive(!MyLevelIndex.Equals(0));
        return StageManager.Inst.spritePacks[MyLevelIndex].DefaultSprite;
    }
    public Sprite GetSpawningSprite()
    {
        Particle.gameObject.SetActive(!MyLevelIndex.Equals(0));
        return StageManager.Inst.spritePacks[MyLevelIndex].SpawningSprite; 
    }
    public Sprite GetResetSprite()
    {
        Particle.gameObject.SetActive(!MyLevelIndex.Equals(0));
        return StageManager.Inst.spritePacks[MyLevelIndex].ResetSprite;
    }
}
