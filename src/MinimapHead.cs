/*
 * Tracks checkpoints along the x axis and the on-screen box showing the distance to the next one.
 * Init puts the first checkpoint 10 units past 0 and spawns its flag. During play, when the front
 * character passes NextCheckPointX, the OnArrviedCheckPoint event fires. ArrviedCheckPoint,
 * subscribed in Awake, then advances the checkpoint, spawns the next flag, scores, resets the
 * characters and spawns a new one. Gaps grow by 2 per checkpoint entered, up to 60. Returning home
 * hides the box and disables every listed flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MinimapHead : MonoBehaviour
{
    public CheckPointFlag FlagObject;
    public RectTransform StartFlag, EndFlag, PlayerIcon;
    public float CurrentCheckPointX, NextCheckPointX;

    private float X_Min, X_Max;
    public Color StartFlagColor, EndFlagColor;
    private bool isVisibleInScreen;
    public RectTransform LeftMeterBox;
    public Text LeftMeterText;
    public Text CurrentVisibleCountText;
    /// <summary>
    /// CheckPointInterval is both the first gap and the base of later gaps; IntervalMax caps them.
    /// </summary>
    private float CheckPointInterval = 10, IntervalMax = 60;
    public List<CheckPointFlag> FlagList = new List<CheckPointFlag>();
    /// <summary>
    /// Fixed anchored y of the distance box; only its x follows the checkpoint.
    /// </summary>
    private float DefaultRectY = 102.0f;
    void Awake() {
        StageManager.OnArrviedCheckPoint += ArrviedCheckPoint;
        GameManager.OnStartGame += OnGameStart;
        GameManager.OnGameToHome += OnGameToHome;
    }

    public void Init() {
        SetCheckPointAtStart();
    }

    void Update()
    {
        PlayerObject CurrentFront = StageManager.Inst.GetCurrentFrontCharacter();
        if (CurrentFront == null)
            return;
        // The distance box updates even before the game starts; the visible count and checkpoint
        // detection wait for GameManager.StartGame.
        SetVisibleFlagText(CurrentFront);
        if (!GameManager.StartGame)
        {
            return;
        }
       SetVisibleCharacterText();
        
        if (CurrentFront.myTransform.position.x > NextCheckPointX)
        {
            // Raising the event runs ArrviedCheckPoint along with any other subscribers. Because
            // that moves NextCheckPointX ahead, it fires once per crossing.
            StageManager.OnArrviedCheckPoint();
        }
    }

    void SetVisibleFlagText(PlayerObject CurrentFront) {
        Vector3 TargetWorldPos = new Vector3(NextCheckPointX, 0, 0);
        Vector3 viewpos = Camera.main.WorldToViewportPoint(TargetWorldPos);
        // A viewport x below 1 means the checkpoint is left of the right screen edge; otherwise
        // the box is pinned at ScreenWidth. Example: viewport x 0.5 on a width of 1080 puts the
        // box at 540.
        isVisibleInScreen = viewpos.x < 1;
        float posX = isVisibleInScreen ? GameManager.ScreenWidth * viewpos.x : GameManager.ScreenWidth;
        float LeftDistanceM = NextCheckPointX - CurrentFront.myTransform.position.x;
        LeftMeterBox.anchoredPosition = new Vector2(posX, DefaultRectY);
        // "N0" rounds to a whole number with group separators, e.g. 1234.6 shows as "1,235m" in an
        // English culture.
        LeftMeterText.text = string.Format("{0}m", LeftDistanceM.ToString("N0"));
    }

    public void SetVisibleCharacterText() {
        int Count = StageManager.Inst.GetVisibleCharacterCount();
        CurrentVisibleCountText.text = string.Format("{0}", Count);
    }

    void OnGameStart()
    {
        LeftMeterBox.gameObject.SetActive(true);
    }

    public void SetVisibleCount(bool isVisible) {
        CurrentVisibleCountText.gameObject.SetActive(isVisible);
    }

    CheckPointFlag lastestSpawnedFlag;
    void OnGameToHome() {
        LeftMeterBox.gameObject.SetActive(false);
        lastestSpawnedFlag = null;
        if (FlagList.Count < 1)
            return;
        // Walks backwards so indices stay valid if SetDisableInstance removes the flag from
        // FlagList.
        for (int i = FlagList.Count -1; i >= 0 ; i--)
        {
            FlagList[i].SetDisableInstance();
        }
    }

    void SetCheckPointAtStart() {
        CurrentCheckPointX = 0;
        NextCheckPointX = CurrentCheckPointX + CheckPointInterval;
        SpawnFlag(new Vector2(NextCheckPointX, 0));
    }

    void ArrviedCheckPoint()
    {
        StageManager.Inst.SoundOverlapCheck = false;
        StageManager.Inst.CheckPointEnterCount += 1;
        // Order matters. The reached checkpoint becomes current before the next gap is computed
        // from the already-incremented CheckPointEnterCount. The new character is then spawned at
        // the reached x, one unit up.
        CurrentCheckPointX = NextCheckPointX;
        NextCheckPointX = CurrentCheckPointX + GetCheckPointInterval();
        SpawnFlag(new Vector2(NextCheckPointX, 0));
        StageManager.Inst.GetScore();
        StageManager.Inst.ResetAllCharacterPosition();
        StageManager.Inst.CheckCharacterUpgrade();
        StageManager.Inst.SpawnPlayerObject(new Vector2(CurrentCheckPointX, 1), false, CharacterStats.SPAWNING, CharacterLevel.LV_1_WHITE);
        UIManager.Inst.SetHighScore(StageManager.Inst.Score);
        StageManager.Inst.CanShowEvents(true);
    }

    void SpawnFlag(Vector2 pos)
    {
        // Only the most recently spawned flag is disabled before a new one appears.
        if (lastestSpawnedFlag != null) {
            lastestSpawnedFlag.SetDisable();
        }
        var flag = Instantiate(FlagObject.gameObject, pos, Quaternion.identity).GetComponent<CheckPointFlag>();
        flag.Init(new Vector2(NextCheckPointX, 0));
        lastestSpawnedFlag = flag;
    }
    float GetCheckPointInterval() {
        // Example: after 5 checkpoints the gap is 10 + 5 * 2 = 20; from 25 entries on it stays at
        // 60.
        var count = CheckPointInterval + (StageManager.Inst.CheckPointEnterCount * 2f);
        if (count > IntervalMax) {
            count = IntervalMax;
        }
        return count;
    }
}
