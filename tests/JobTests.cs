/*
 * Each test loads a scene through GameTest's helpers, drives it with taps, button presses and
 * timed runs on the host, then checks scene objects, static game state and the captured console
 * output. Timings rest on the host's fixed 1/60 s frames, so s seconds is s × 60 frames, and while
 * the time scale is 0 frames still count but no game time passes.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// One test for each job of DESIGN.md, through the scenes that example/ builds.
public class JobTests : GameTest
{
    [Fact]
    public void Loading_ShowsVersionThenLoadsGameAfterItsFades()
    {
        Load("Loading");
        Assert.Equal("1.0v", Scenes.VersionText.text);
        // 4.5 s is 270 frames and the scene is still Loading; one more second, 60 frames, must
        // bring the switch to Game, so it falls between 4.5 and 5.5 s after the load frame.
        Host.Run(4.5f);
        Assert.Equal("Loading", Scenes.Current);
        Host.Run(1);
        Assert.Equal("Game", Scenes.Current);
    }

    [Fact]
    public void MainMenu_MainCharacterSlidesInAndDrifts()
    {
        Load("Game");
        Host.Run(1);
        var main = UIManager.Inst.mainCharacter;
        Assert.Equal(-4, main.myTransform.position.x, 3);
        Assert.Equal(-2, main.myTransform.position.y, 3);
        var body = main.Body.localPosition;
        Host.Run(0.5f);
        // Vector3 defines no equality of its own, so the structs are compared field by field and
        // any change of the body's local position over 30 frames passes.
        Assert.NotEqual(body, main.Body.localPosition);
        Assert.Contains("sound: MainScene", Output.ToString());
    }

    [Fact]
    public void Start_SpawnsTrackFlagAndOneCharacter()
    {
        StartRun();
        Assert.Equal(100, Stage.TracksList.Count);
        Assert.Equal(10, Stage.minimapController.FlagList.Single().myTransform.position.x);
        Assert.Equal(CharacterLevel.LV_1_WHITE, Stage.CurrentSpawnedCharacterList.Single().myChrLevel);
        Assert.True(UIManager.Inst.BeforeFirstTouchObject.activeSelf);
        Assert.True(Stage.minimapController.LeftMeterBox.gameObject.activeSelf);
    }

    [Fact]
    public void Tap_FirstStartsThenEachFlipsButNotWhilePausedOrOverAButton()
    {
        StartRun();
        var point = Stage.TracksList[0].points[0];
        // The first tap only starts the game, so the first tile's start point stays unflipped
        // until the second tap; 0.3 s (18 frames) later its local y must be -1.5.
        Tap();
        Assert.True(GameManager.StartGame);
        Assert.False(point.isFliped);
        Tap();
        Host.Run(0.3f);
        Assert.Equal(-1.5f, point.myTransform.localPosition.y, 3);
        // Press taps over the UI, so neither button press flips; the plain tap between them comes
        // while paused, and the final empty Press is a bare UI tap, leaving exactly one FlipTrack
        // line.
        Press(() => SettingManager.Instance.SetPausePanel(true));
        Tap();
        Press(() => SettingManager.Instance.SetPausePanel(false));
        Press(() => { });
        Assert.True(point.isFliped);
        Assert.Single(Regex.Matches(Output.ToString(), "FlipTrack"));
    }

    [Fact]
    public void Running_CharacterAdvancesCameraFollowsTrackAndBackgroundRecycle()
    {
        StartRun();
        var mountains = BackGroundManager.Instance.Objects.ToList();
        Tap();
        Play(6);
        float x = Stage.GetCurrentFrontCharacter().myTransform.position.x;
        Assert.True(x > 30, "front x " + x);
        Assert.InRange(Camera.main.transform.position.x, x - 4, x + 4);
        Assert.Equal(100, Stage.TracksList.Count);
        // The count stays 100 while the first tile now lies past x 10, so the track moved on with
        // the run without growing.
        Assert.True(Stage.TracksList[0].myTransform.position.x > 10);
        // A destroyed mountain compares equal to null through the stub's Object ==, so this finds
        // one that was removed, and the equal count shows each was replaced.
        Assert.Contains(mountains, m => m == null);
        Assert.Equal(mountains.Count, BackGroundManager.Instance.Objects.Count);
        Assert.Matches(@"^\d+m$", Stage.minimapController.LeftMeterText.text);
    }

    [Fact]
    public void Checkpoint_ScoresSavesBestSpawnsAndMovesTheFlag()
    {
        StartRun();
        Tap();
        Play(10, () => Stage.CheckPointEnterCount == 1);
        Assert.Equal(1, Stage.Score);
        Assert.Equal(1, DataManager.HighScore);
        Assert.Equal("1", UIManager.Inst.BestText.text);
        Assert.Equal(2, Stage.CurrentSpawnedCharacterList.Count);
        // The flag moves from x 10 to 22, a step of 12, the first checkpoint interval that
        // RuleTests checks.
        Assert.Equal(22, Stage.minimapController.FlagList.Single().myTransform.position.x);
    }

    [Fact]
    public void Countdown_EndsTheRunAndKnocksCharactersAway()
    {
        GameOver();
        var output = Output.ToString();
        // [\s\S]* crosses line breaks, so Left3Sec must be printed somewhere before EndRing.
        Assert.Matches(@"Left3Sec[\s\S]*EndRing", output);
        Assert.Contains("report: score 0 to leaderboard_best", output);
        Assert.False(GameManager.StartGame);
        Host.Run(3);
        Assert.Empty(Stage.CurrentSpawnedCharacterList);
    }

    [Fact]
    public void OneMore_RespawnsTheVisibleLevelsAndResumes()
    {
        GameOver();
        Press(() => GameManager.OnOneMore());
        Assert.Equal(CharacterLevel.LV_1_WHITE, Stage.CurrentSpawnedCharacterList.Single(c => c.myStats == CharacterStats.RESPAWN).myChrLevel);
        Host.Run(1);
        Assert.True(GameManager.StartGame);
        Assert.NotNull(Stage.GetCurrentFrontCharacter());
    }

    [Fact]
    public void Home_ClearsTheRunAndShowsTheMainMenu()
    {
        GameOver();
        Press(() => GameManager.OnGameToHome());
        Assert.Empty(Stage.CurrentSpawnedCharacterList);
        Assert.Empty(Stage.TracksList);
        Assert.Empty(Stage.minimapController.FlagList);
        Assert.False(Stage.minimapController.LeftMeterBox.gameObject.activeSelf);
        Assert.Equal(0, Camera.main.transform.position.x);
        Assert.True(UIManager.Inst.mainCharacter.gameObject.activeSelf);
    }

    [Fact]
    public void Pause_StopsTimeAndResumeRestartsIt()
    {
        Load("Game");
        Press(() => SettingManager.Instance.SetPausePanel(true));
        Assert.Equal(0, Time.timeScale);
        Press(() => SettingManager.Instance.SetPausePanel(false));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Sound_MutesAreSavedWithTheBestScore()
    {
        Load("Game");
        Press(() => SoundManager.Instance.SetMute());
        Press(() => SoundManager.Instance.SetBGMMute());
        DataManager.SetHighScore(7);
        PlayerPrefs.Path = Prefs;
        // Clearing the captured text leaves only the reload's output, in which no sound line may
        // appear since both mutes were restored.
        Output.GetStringBuilder().Clear();
        Load("Game");
        Assert.DoesNotContain("sound:", Output.ToString());
        Assert.True(SoundManager.Instance.BGMSource.mute);
        Assert.Equal("7", UIManager.Inst.BestText.text);
    }

    [Fact]
    public void ShuffleColor_CyclesItsColours()
    {
        StartRun();
        Stage.SpawnPlayerObject(new Vector2(2, 2), true, CharacterStats.NORMAL, CharacterLevel.LV_2_YELLOW);
        var shuffle = Stage.CurrentSpawnedCharacterList.Last().Particle.GetComponent<ShuffleColor>();
        var render = shuffle.GetComponent<SpriteRenderer>();
        // Distinct keeps one of each colour seen over 24 frames by field equality; sorting both
        // sides by red ignores the cycling order, while Assert.Equal still needs equal counts, so
        // every ColorBox colour and no other must show within 24 frames.
        var seen = Enumerable.Range(0, 24).Select(i => { Host.Frame(); return render.color; }).Distinct();
        Assert.Equal(shuffle.ColorBox.OrderBy(c => c.r), seen.OrderBy(c => c.r));
    }
}
