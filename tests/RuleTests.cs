/*
 * Each test calls one game rule directly, through StageManager, SoundManager or the checkpoint
 * callback, on a scene set up by StartRun or Load, and checks the numbers, lists and output that
 * rule produces.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests : GameTest
{
    [Fact]
    public void CheckpointInterval_GrowsByTwoUpToSixty()
    {
        StartRun();
        var minimap = Stage.minimapController;
        // Select is lazy, so the 27 checkpoint calls run only when Assert.Equal enumerates
        // intervals, each measuring the next checkpoint x before and after one call.
        var intervals = Enumerable.Range(0, 27).Select(i =>
        {
            float before = minimap.NextCheckPointX;
            StageManager.OnArrviedCheckPoint();
            return minimap.NextCheckPointX - before;
        });
        // Range(6, 25) gives 6 to 30, doubled to 12, 14, ..., 60: 25 intervals, then two more at
        // the 60 cap, 27 in all.
        Assert.Equal(Enumerable.Range(6, 25).Select(i => i * 2f).Concat(new[] { 60f, 60f }), intervals);
    }

    [Fact]
    public void CharacterUpgrade_CascadesTriplesUpward()
    {
        StartRun();
        // Eight whites at x 1 to 4.5 and two yellows at 5 and 5.5, added to the run's first white
        // character.
        for (int i = 0; i < 10; i++)
            Stage.SpawnPlayerObject(new Vector2(1 + i * 0.5f, 1), true, CharacterStats.NORMAL, i < 8 ? CharacterLevel.LV_1_WHITE : CharacterLevel.LV_2_YELLOW);
        Stage.CheckCharacterUpgrade();
        var spawns = Stage.CurrentSpawnedCharacterList.Where(c => c.myStats == CharacterStats.LEVELUP_SPAWN).Select(c => c.myChrLevel);
        // 9 of level 0 and 2 of level 1: the level-1 triple takes one of the three upgrades.
        Assert.Equal(new[] { CharacterLevel.LV_2_YELLOW, CharacterLevel.LV_2_YELLOW, CharacterLevel.LV_3_GREEN }, spawns.OrderBy(l => l));
    }

    [Fact]
    public void Score_CountsVisibleLevelsAndPlaysTheBestEventOncePerRun()
    {
        StartRun();
        Stage.SpawnPlayerObject(new Vector2(2, 1), true, CharacterStats.NORMAL, CharacterLevel.LV_1_WHITE);
        Stage.SpawnPlayerObject(new Vector2(3, 1), true, CharacterStats.NORMAL, CharacterLevel.LV_3_GREEN);
        Stage.SpawnPlayerObject(new Vector2(100, 1), true, CharacterStats.NORMAL, CharacterLevel.LV_5_RED);
        Stage.CanShowEvents(true);
        Stage.GetScore();
        Assert.Equal(7, Stage.Score);
        // The second call brings the best score to 14, twice 7, so each call adds the current
        // count again while BestScore prints only once.
        Stage.GetScore();
        Assert.Equal(14, DataManager.HighScore);
        Assert.Single(Regex.Matches(Output.ToString(), "BestScore"));
    }

    [Fact]
    public void FrontCharacter_IgnoresDespawningOnesAndThoseAtOrLeftOfZero()
    {
        StartRun();
        Stage.SpawnPlayerObject(new Vector2(5, 1), true, CharacterStats.NORMAL, CharacterLevel.LV_1_WHITE);
        var despawning = Stage.CurrentSpawnedCharacterList.Last();
        despawning.DoBounce();
        Host.Frame();
        Assert.NotSame(despawning, Stage.GetCurrentFrontCharacter());
        Assert.NotNull(Stage.GetCurrentFrontCharacter());
        Stage.DoAllStatic();
        // After DoAllStatic every character is moved to x -3, left of zero, so one frame later
        // none counts.
        Stage.CurrentSpawnedCharacterList.ForEach(c => c.myTransform.position = new Vector2(-3, 1));
        Host.Frame();
        Assert.False(Stage.HasCharacter());
    }

    [Fact]
    public void Tiles_MeetAfterFlipsAndAfterNewTilesAreAdded()
    {
        StartRun();
        Tap();
        Tap();
        Host.Run(0.3f);
        // New tiles are added between two flips, so the join check covers both flipped tiles and
        // ones added after a flip.
        for (int i = 0; i < 3; i++)
            Stage.SpawnBridgePoint();
        Tap();
        Host.Run(0.3f);
        var tiles = Stage.TracksList;
        for (int i = 1; i < tiles.Count; i++)
            Assert.Equal(0, Vector2.Distance(tiles[i - 1].points[1].myTransform.position, tiles[i].points[0].myTransform.position), 3);
    }

    [Fact]
    public void LevelUpSound_PlaysTheClipBeforeTheLevel()
    {
        Load("Game");
        SoundManager.Instance.OnLevelUp(1);
        SoundManager.Instance.OnLevelUp(4);
        // Removing carriage returns makes the two adjacent lines match whatever newline
        // Console.WriteLine uses.
        Assert.Contains("sound: LevelUp1\nsound: LevelUp4", Output.ToString().Replace("\r", ""));
    }
}
