using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the example's scenes on a fresh stand-in host, with a fixed seed, its own prefs file and
// the printed output captured.
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Output = new StringWriter();
    protected readonly string Prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(Output);
        PlayerPrefs.Path = Prefs;
        UnityEngine.Random.InitState(3);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(Prefs);
    }

    protected static StageManager Stage => StageManager.Inst;

    protected static void Load(string scene)
    {
        Host.Reset();
        GameManager.OnStartGame = GameManager.OnGameOver = GameManager.OnGameToHome = GameManager.OnOneMore = null;
        StageManager.OnArrviedCheckPoint = null;
        GameManager.StartGame = false;
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Host.Frame();
    }

    protected static void Press(Action button)
    {
        Host.Tap(true);
        button();
        Host.Frame();
    }

    protected static void Tap()
    {
        Host.Tap();
        Host.Frame();
    }

    // Loads "Game", presses Start and waits for the run's first character.
    protected static void StartRun()
    {
        Load("Game");
        Press(() => UIManager.Inst.mainCharacter.DOStartGameAnimation());
        Host.Run(2);
    }

    protected static BridgeHead TileAt(float x) =>
        Stage.TracksList.First(t => t.points[0].myTransform.position.x <= x && x < t.points[1].myTransform.position.x);

    // A player who flips the track whenever the front character stands on an uphill tile.
    protected static void Play(float seconds, Func<bool> until = null)
    {
        for (int i = 0; i < seconds * 60 && until?.Invoke() != true; i++)
        {
            var front = Stage.GetCurrentFrontCharacter();
            if (GameManager.StartGame && front != null && !Stage.TracksList[0].points[0].isTweening && !TileAt(front.myTransform.position.x).isInclineRight())
                Host.Tap();
            Host.Frame();
        }
    }

    // Starts a run and lets its countdown run out without a flip.
    protected static void GameOver()
    {
        StartRun();
        Tap();
        Host.Run(Scenes.GameManager.LimitTime + 0.5f);
    }
}
