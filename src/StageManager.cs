/*
 * Runs one play session: Awake hooks GameManager's start, game-over, one-more and go-home events,
 * and other objects reach this manager through the static Inst. Starting a run resets score and
 * flags, lays a chain of pooled bridge segments and spawns one level-0 character; every frame then
 * picks the rightmost character and turns taps into a flip of every segment. Characters are
 * tracked in CurrentSpawnedCharacterList. GetScore adds a per-level value for each visible
 * character, and CheckCharacterUpgrade merges groups of three same-level characters into the next
 * level. Game over records the front position and the levels of visible characters so the one-more
 * event can respawn them there.
 */
using DG.Tweening;
using EZ_Pooling;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class StageManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke last.
    /// </summary>
    public static StageManager Inst;

    public static UnityAction OnArrviedCheckPoint;

    public Transform BridgeHead; //브릿지 프리팹
    public Transform HeadObjects; //브릿지 프리팹
    public MinimapHead minimapController; //미니맵
    public Transform CharacterPrefab; //캐릭터 프리팹

    /// <summary>
    /// Recomputed at the start of every Update by GetBestFrontObj and null when no character
    /// qualifies, which is what HasCharacter reports.
    /// </summary>
    PlayerObject CurrentFrontCharacter; //가장 앞에 있는 캐릭터

    private Vector2 PlayerStartPosition = new Vector2(1.5f, 5f); //시작할 때 플레이어 시작 위치

    /// <summary>
    /// Indexed by MyLevelIndex in GetScore, so level indexes must stay within 0-4; a level-3
    /// character adds 7.
    /// </summary>
    private int[] ScoreBox = { 1, 3, 5, 7, 10 }; //각 레벨 캐릭터 점수

    //점수, 총 발판 넘어간 횟수 기록
    public int Score;
    /// <summary>
    /// Reset to 0 on each start; nothing shown here increments it.
    /// </summary>
    public int CheckPointEnterCount;

    [Header("Characters")]
    public SpritePacks[] spritePacks; //캐릭터 팩
    /// <summary>
    /// Sized in Awake to the CharacterLevel count; its length also sizes countBoxs in
    /// CheckCharacterUpgrade.
    /// </summary>
    public int[] CharacterTypeCount; //캐릭터 유형 별 개수 저장

    [Header("Ground")]
    public LayerMask GroundMask; //Ground 레이어 마스크

    //한번 더 하기 했을 경우
    public bool DidOneMore;

    //캐릭터들 정보 리스트
    [Header("Lists")]
    public List<BridgeHead> TracksList = new List<BridgeHead>();
    public List<BridgePoint> BridgePoints = new List<BridgePoint>();
    /// <summary>
    /// Every pooled character this manager knows; AddOnList keeps it free of duplicates.
    /// </summary>
    public List<PlayerObject> CurrentSpawnedCharacterList = new List<PlayerObject>();

    /// <summary>
    /// One flag per level index, set when SpawnCharacterByLevel produces that level; game over
    /// reports achievements for indexes 1-4.
    /// </summary>
    bool[] CheckGetCharacters = new bool[5];

    /// <summary>
    /// True from each start until the first tap; while it is true Update never flips tracks.
    /// </summary>
    bool FirstTouch;

    /// <summary>
    /// Level indexes saved at game over and replayed by SpawnMobOnRespawn.
    /// </summary>
    private List<int> recoveryIndexs = new List<int>();

    Vector3 lastBestPos;

    int fingerID = -1;


    /// <summary>
    /// Reused buffer of merge-eligible characters, filled by CheckCharacterUpgrade and consumed by
    /// RemoveCharacterByLevel.
    /// </summary>
    List<PlayerObject> tempList = new List<PlayerObject>();

    /// <summary>
    /// GroundMask is overwritten here with the bit of the layer named Ground, so any Inspector
    /// value is replaced.
    /// </summary>
    void Awake()
    {
        Inst = this;

        GameManager.OnStartGame += OnStartGame;
        GameManager.OnGameOver += OnGameOver;
        GameManager.OnGameToHome += OnGameToHome;
        GameManager.OnOneMore += OnOneMore;

        //Layer Mask Setting
        GroundMask = 1 << LayerMask.NameToLayer("Ground");

        CharacterTypeCount = new int[System.Enum.GetValues(typeof(CharacterLevel)).Length];
    }
    //플레이어 캐릭터들의 상태별 초기화 함수
    public void DoAllStatic()
    {
        for (int i = 0; i < CurrentSpawnedCharacterList.Count; i++)
        {
            CurrentSpawnedCharacterList[i].DoStatic();
        }
    }
    //플레이어 캐릭터들의 상태별 초기화 함수
    public void DoAllDynamic()
    {
        for (int i = 0; i < CurrentSpawnedCharacterList.Count; i++)
        {
            CurrentSpawnedCharacterList[i].DoDynamic();
        }
    }
    //죽을때 캐릭터들 때리는거
    public void DoAllEndBounce()
    {
        for (int i = CurrentSpawnedCharacterList.Count - 1; i >= 0; i--)
        {
            CurrentSpawnedCharacterList[i].DoBounce();
        }
    }
    //한번 더 이벤트
    void OnOneMore()
    {

        // Play resumes 0.95 seconds later, but the saved characters are spawned immediately by the
        // next line.
        StartCoroutine("DelayRespawn");

        SpawnMobOnRespawn();
    }
    IEnumerator DelayRespawn()
    {
        yield return new WaitForSeconds(0.95f);

        GameManager.StartGame = true;
    }

    //게임 시작 이벤트
    void OnStartGame()
    {
        // Event display is switched off and the best-score flag cleared, so the best-score event
        // can fire at most once per run.
        CanShowEvents(false);

        didBestScoreEvent = false;

        UIManager.Inst.SetBeforeFirstTouch(true);
        FirstTouch = true;

        DidOneMore = false;

        //점수 초기화
        Score = 0;
        CheckPointEnterCount = 0;

        //브릿지 헤드 생성
        SpawnOnStart();

        //미니맵 스포너 초기화
        minimapController.Init();

        //플레이어 캐릭터 스폰
        SpawnPlayerObject(PlayerStartPosition, true , CharacterStats.NORMAL, CharacterLevel.LV_1_WHITE);

        //하이스코어 관련
        CurrentHighX = 0;
        CurrentX = 0;

        //캐릭터 뿜 이벤트 체크리스트 초기화
        for (int i = 0; i < CheckGetCharacters.Length; i++)
        {
            CheckGetCharacters[i] = false;
        }
    }
    //리스폰 시 스폰할 캐릭터들 인덱스 저장
    public void SaveRespawnMobsIndex()
    {
        // Cleared first so repeated game overs do not pile up indexes.
        recoveryIndexs.Clear();

        for (int i = 0; i < CurrentSpawnedCharacterList.Count; i++)
        {
            if (CurrentSpawnedCharacterList[i].isVisible())
            {
                recoveryIndexs.Add(CurrentSpawnedCharacterList[i].MyLevelIndex);
            }
        }
    }
    //리스폰 후 캐릭터 스폰 함수
    void SpawnMobOnRespawn()
    {
        for (int i = 0; i < recoveryIndexs.Count; i++)
        {
            // All respawned characters share lastBestPos and start in the RESPAWN state.
            SpawnPlayerObject(lastBestPos, false, CharacterStats.RESPAWN, (CharacterLevel)recoveryIndexs[i]);
        }
    }
    void OnGameOver()
    {
        PlayGameServiceManager.Instance.CheckAchiveBestScore(DataManager.HighScore);

        // A front character must exist here; its position becomes the respawn point for the
        // one-more event.
        lastBestPos = CurrentFrontCharacter.myTransform.position;

        SaveRespawnMobsIndex();
        Inst.DoAllEndBounce();

        GameManager.StartGame = false;
 
        for (int i = 0; i < CheckGetCharacters.Length; i++)
        {
            // Index 0 is the starting level and has no achievement check.
            if (i.Equals(0))
                continue;

            if (CheckGetCharacters[i])
            {
                PlayGameServiceManager.Instance.CheckAchiveChracter(i);
            }
        }
    }
    /// <summary>
    /// Sums ScoreBox over visible characters: two level-0 and one level-3 visible add 1+1+7=9. Any
    /// call that lifts Score above the stored high score saves it, but the best event needs CanShow
    /// and fires once per run.
    /// </summary>
    public void GetScore()
    {
        int Count = 0;

        for (int i = CurrentSpawnedCharacterList.Count - 1; i >= 0; i--)
        {
            if (CurrentSpawnedCharacterList[i].isVisible())
            {
                Count += ScoreBox[CurrentSpawnedCharacterList[i].MyLevelIndex];
            }
        }

        Score += Count;
        
        if (DataManager.HighScore < Score)
        {
            DataManager.SetHighScore(Score);
            UIManager.Inst.SetIngameHighScore();

            if(Inst.CanShow && !didBestScoreEvent)// 베스트 스코어 달성
            {
                UIManager.Inst.DoBestEvent();
                didBestScoreEvent = true;
            }
        }
    }

    /// <summary>
    /// maxXpos starts at 0, so a character at x&lt;=0 can never be chosen; null also results when
    /// all are in LEVELUP_DESPAWN. On equal x the earlier list entry wins.
    /// </summary>
    PlayerObject GetBestFrontObj()
    {
        if (CurrentSpawnedCharacterList.Count.Equals(0))
            return null;

        float maxXpos = 0;
        PlayerObject front = null;

        for (int i = 0; i < CurrentSpawnedCharacterList.Count; i++)
        {
            if (CurrentSpawnedCharacterList[i].myStats.Equals(CharacterStats.LEVELUP_DESPAWN))
                continue;

            if (CurrentSpawnedCharacterList[i].myTransform.position.x > maxXpos)
            {
                front = CurrentSpawnedCharacterList[i];

                maxXpos = CurrentSpawnedCharacterList[i].myTransform.position.x;
            }
        }

        return front;
    }

    public bool CanShow;
    public void CanShowEvents(bool canShow)
    {
        CanShow = canShow;
    }
    bool didBestScoreEvent;
    //홈 이동 이벤트
    void OnGameToHome()
    {
        // Despawns characters and segments through GameManager before clearing the lists the loops
        // read.
        for (int i = CurrentSpawnedCharacterList.Count - 1; i >= 0; i--)
        {
            GameManager.SetDespawn(CurrentSpawnedCharacterList[i].myTransform);
        }
        for (int i = TracksList.Count - 1; i >= 0; i--)
        {
            GameManager.SetDespawn(TracksList[i].myTransform);
        }

        CurrentSpawnedCharacterList.Clear();

        TracksList.Clear();

        BridgePoints.Clear();
    }
    /// <summary>
    /// Level 0 plays a random spawn sound unless this is the start or SoundOverlapCheck is set;
    /// higher levels always play the level-up sound.
    /// </summary>
    public void SpawnPlayerObject(Vector2 pos,bool isStart, CharacterStats stats, CharacterLevel Level)
    {
        int index = (int)Level;

        if (index.Equals(0))
        {
            if(!isStart && !SoundOverlapCheck)
                SoundManager.Instance.RandomCharacterSpawnSound();
        }
        else
        {
            SoundManager.Instance.OnLevelUp(index);
        }

        PlayerObject pc = EZ_PoolManager.Spawn(CharacterPrefab, pos, Quaternion.identity).GetComponent<PlayerObject>();

        // Listed before SetMyLevel and the state init run.
        AddOnList(pc);

        pc.SetMyLevel(Level);

        if(!isStart)
            SoundManager.Instance.OnAddCharacter();

        // States without a case, such as LEVELUP_DESPAWN, get no init call.
        switch (stats)
        {
            case CharacterStats.NORMAL:
                pc.InitDefault();
                break;
            case CharacterStats.SPAWNING:
                pc.InitSpawn(pos);
                break;
            case CharacterStats.LEVELUP_SPAWN:
                pc.InitLevelUpSpawn();
                break;
            case CharacterStats.RESPAWN:
                pc.InitRespawn(pos);
                break;
        }
    }


    /// <summary>
    /// Orders by descending x, so the rightmost character comes first.
    /// </summary>
    int SortByXPos(PlayerObject c1, PlayerObject c2)
    {
        if (c1.myTransform.position.x > c2.myTransform.position.x)
            return -1;

        else if (c1.myTransform.position.x < c2.myTransform.position.x)
            return 1;

        else
            return 0;
    }
    /// <summary>
    /// Counts only settled, visible characters per level; spawning or level-up characters are
    /// neither counted nor collected in tempList.
    /// </summary>
    public void CheckCharacterUpgrade()
    {
        tempList.Clear();
        int[] countBoxs = new int[CharacterTypeCount.Length];

        for (int i = CurrentSpawnedCharacterList.Count - 1; i >= 0; i--)
        {
            PlayerObject pc = CurrentSpawnedCharacterList[i];
            CharacterStats myStat = pc.myStats;

            if (myStat.Equals(CharacterStats.SPAWNING) || myStat.Equals(CharacterStats.LEVELUP_DESPAWN) || myStat.Equals(CharacterStats.LEVELUP_SPAWN) || !pc.isVisible())
                continue;

            tempList.Add(CurrentSpawnedCharacterList[i]);
            countBoxs[CurrentSpawnedCharacterList[i].MyLevelIndex]++;
        }

        // tempList is filled before this sort, so the sort does not change which characters
        // RemoveCharacterByLevel picks.
        CurrentSpawnedCharacterList.Sort(SortByXPos);

        // Merges cascade upward: a level's triples go into countBoxs of the next level before that
        // level is visited, so a new upgrade can itself complete a triple. Upgrades that such a
        // triple takes at once are not spawned. Example: 9 of level 0 and 2 of level 1 give 3
        // level-1 upgrades, making 5 at level 1; its triple takes the 2 settled ones and 1
        // upgrade, so 2 level-1 and 1 level-2 are spawned. The last level is never merged because
        // the loop stops one short.
        for (int i = 0; i < countBoxs.Length - 1; i++)
        {
            int count = countBoxs[i];

            // doCount upgrades come from this level and each consumes three, giving minusCount.
            int doCount = GameManager.returnInvideIndex(count, 3);
            int minusCount = doCount * 3;

            // Settled characters of the next level, before the upgrades join them.
            int settledNext = countBoxs[i + 1];
            countBoxs[i + 1] += doCount;

            //레벨 1부터 3도합 개수 뺴서 모자른 개수
            RemoveCharacterByLevel((CharacterLevel)i, minusCount);

            //업그레이드 된 캐릭터 생성
            int takenByNext = i + 1 < countBoxs.Length - 1 ? Mathf.Max(0, countBoxs[i + 1] / 3 * 3 - settledNext) : 0;
            // When the next level takes its own triple, only upgrades beyond the settled
            // characters are held back; with 4 settled and 1 upgrade, 5/3*3-4 is negative, so Max
            // gives 0 and the one upgrade spawns. When the next level is the last, nothing is held
            // back.
            SpawnCharacterByLevel((CharacterLevel)(i + 1), doCount - takenByNext);
        }
    }
    /// <summary>
    /// Walks tempList from its end and starts level-up despawn on up to Count characters of the
    /// level; if fewer match, the remainder is dropped.
    /// </summary>
    void RemoveCharacterByLevel(CharacterLevel levelIndex, int Count)
    {
        if (Count.Equals(0))
            return;

        for (int i = tempList.Count - 1; i >= 0; i--)
        {
            if (Count.Equals(0))
                return;

            if (tempList[i].myChrLevel.Equals(levelIndex))
            {
                Count--;
                tempList[i].InitLevelUpDespawn();
            }
        }
    }

    /// <summary>
    /// Marks the level as obtained and sets SoundOverlapCheck before spawning Count characters at
    /// the current checkpoint's x and height 2.
    /// </summary>
    void SpawnCharacterByLevel(CharacterLevel levelIndex, int Count)
    {
        if (Count.Equals(0))
            return;

        CheckGetCharacters[(int)levelIndex] = true;

        SoundOverlapCheck = true;

        Vector3 pos = new Vector3(minimapController.CurrentCheckPointX, 2, 0);

        for (int i = 0; i < Count; i++)
        {
            SpawnPlayerObject(pos, false, CharacterStats.LEVELUP_SPAWN, levelIndex);
        }
    }
    public bool SoundOverlapCheck;

    /// <summary>
    /// Highest rounded x any character reached this run; Mathf.RoundToInt rounds halves to even, so
    /// 4.5 gives 4.
    /// </summary>
    int CurrentHighX;
    /// <summary>
    /// After the loop this holds the x of the last character in the list.
    /// </summary>
    float CurrentX;
    void CheckHighScore()
    {
        for (int i = 0; i < CurrentSpawnedCharacterList.Count; i++)
        {
            CurrentX = CurrentSpawnedCharacterList[i].myTransform.position.x;

            int roundX = Mathf.RoundToInt(CurrentX);

            if (roundX > CurrentHighX)
            {
                CurrentHighX = roundX;
            }
        }
    }

    //트랙 생성 함수
    int tempIndex;

    bool isWhite;
    /// <summary>
    /// tempIndex and isWhite reset here, so the first of the 100 segments is placed at
    /// Vector3.left.
    /// </summary>
    void SpawnOnStart()
    {
        tempIndex = 0;
        isWhite = false;

        for (int i = 0; i < 100; i++)
        {

            SpawnBridgePoint();
        }
    }
    /// <summary>
    /// Every later segment starts at the previous one's end point, so TracksList must be non-empty
    /// unless tempIndex is 0. Once 200 segments exist, the oldest is despawned before the new one
    /// is added, and isWhite alternates colours.
    /// </summary>
    public void SpawnBridgePoint()
    {

        bool isFirst = tempIndex.Equals(0);

        Vector3 nextPos = isFirst ? Vector3.left : TracksList[TracksList.Count - 1].GetEndPoint();

        BridgeHead newMiniBridge = EZ_PoolManager.Spawn(HeadObjects, nextPos, Quaternion.identity).GetComponent<BridgeHead>();

        if (TracksList.Count >= 200)
        {
            var head = TracksList[0];
            TracksList.Remove(TracksList[0]);

            GameManager.SetDespawn(head.myTransform);
        }

        TracksList.Add(newMiniBridge);

        newMiniBridge.Init(isFirst, nextPos, tempIndex, isWhite);

        isWhite = !isWhite;

        tempIndex++;
    }
    /// <summary>
    /// Despawns the segment even if it is not listed, then appends a fresh one at the far end,
    /// keeping the chain length.
    /// </summary>
    public void DoDestroyAndRemove(BridgeHead head)
    {
        if (TracksList.Contains(head))
        {
            TracksList.Remove(head);
        }

        GameManager.SetDespawn(head.myTransform);

        SpawnBridgePoint();
    }

    //타일 뒤집기 함수
    public Color[] TrackColors;
    /// <summary>
    /// One sound per flip, then every segment flips.
    /// </summary>
    public void DoFlipAll()
    {
        SoundManager.Instance.OnTrackFlip();
        for (int i = TracksList.Count - 1; i >= 0; i--)
        {
            TracksList[i].DoFlipAll();
        }
    }
    /// <summary>
    /// Reflects the value computed at the start of the last Update.
    /// </summary>
    public bool HasCharacter()
    {
        if (CurrentFrontCharacter == null)
            return false;

        return true;
    }

    public PlayerObject GetCurrentFrontCharacter()
    {
        return CurrentFrontCharacter;
    }

    /// <summary>
    /// The front character is refreshed before the UI check, so it stays current on frames that
    /// return early.
    /// </summary>
    void Update()
    {
        CurrentFrontCharacter = GetBestFrontObj();

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // A new first touch over UI ends the frame before high-score tracking and tap
                // handling.
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    return;
                }
            }
        }

        CheckHighScore();

        // The first tap only starts the game and ends this frame, so flipping begins on the
        // next tap.
        if (!GameManager.StartGame && Input.GetMouseButtonDown(0) && FirstTouch)
        {
            GameManager.StartGame = true;
            FirstTouch = false;
            UIManager.Inst.SetBeforeFirstTouch(false);
            return;
        }

        if (FirstTouch)
            return;

        if (!GameManager.StartGame)
            return;

        if (SettingManager.Instance.PausePanelIsOn)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            DoFlipAll();
        }
    }

    //캐릭터들 위치 리셋 (레벨업 떄문)
    public void ResetAllCharacterPosition()
    {
        // Moves every other character to the leader's position, skipping spawning and despawning
        // ones; does nothing when there is no leader.
        PlayerObject bset = GetBestFrontObj();

        if (bset == null)
            return;

        for (int i = CurrentSpawnedCharacterList.Count - 1; i >= 0; i--)
        {
            if (CurrentSpawnedCharacterList[i].Equals(bset) || CurrentSpawnedCharacterList[i].myStats.Equals(CharacterStats.SPAWNING) ||
                CurrentSpawnedCharacterList[i].myStats.Equals(CharacterStats.LEVELUP_DESPAWN))
                continue;

            CurrentSpawnedCharacterList[i].DoResetPosition(bset.myTransform.position);
        }
    }

    //캐릭터 개수 반환하는 함수
    public int GetVisibleCharacterCount()
    {
        int visibleCount = 0;

        for (int i = 0; i < CurrentSpawnedCharacterList.Count; i++)
        {
            if (CurrentSpawnedCharacterList[i].isVisible())
                visibleCount++;
        }

        return visibleCount;
    }

    /// <summary>
    /// No bounds check; typeIndex must be a valid CharacterLevel index.
    /// </summary>
    public void AddTypeCount(int typeIndex)
    {
        CharacterTypeCount[typeIndex]++;
    }
    public void RemoveTypeCount(int typeIndex)
    {
        CharacterTypeCount[typeIndex]--;
    }
    /// <summary>
    /// Contains is a linear scan, so adding costs grow with the list.
    /// </summary>
    public void AddOnList(PlayerObject obj)
    {
        if (!CurrentSpawnedCharacterList.Contains(obj))
        {
            CurrentSpawnedCharacterList.Add(obj);
        }
    }
    public void RemoveOnList(PlayerObject obj)
    {
        if (CurrentSpawnedCharacterList.Contains(obj))
        {
            CurrentSpawnedCharacterList.Remove(obj);
        }
    }



}
