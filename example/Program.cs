// The start: loads "Loading" (which loads "Game" by itself), then plays the host's part with
// commands read from standard input. A button press is a tap over the UI.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Set before anything reads a pref: the setter drops the cached table, so the first read loads
// this file from the working directory.
PlayerPrefs.Path = Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt");
GameManager.OnGameOver += () => Console.WriteLine("game over");
Scenes.Register();
SceneManager.LoadScene("Loading");
Host.Frame();
Console.WriteLine("version text: " + Scenes.VersionText.text);

string line;
// Reads commands until standard input ends, where ReadLine gives null.
while ((line = Console.ReadLine()) != null)
{
    // Empty entries are dropped so repeated spaces don't shift the arguments; a blank line yields
    // no words, FirstOrDefault gives null and the default case prints the command list.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (words.FirstOrDefault())
    {
        // Parsed with the invariant culture so "wait 0.5" means half a second under any locale.
        case "wait": Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
        case "tap": Host.Tap(); Host.Frame(); break;
        case "start": Press(() => UIManager.Inst.mainCharacter.DOStartGameAnimation()); break;
        case "pause": Press(() => SettingManager.Instance.SetPausePanel(true)); break;
        case "resume": Press(() => SettingManager.Instance.SetPausePanel(false)); break;
        case "sfx": Press(() => SoundManager.Instance.SetMute()); break;
        case "bgm": Press(() => SoundManager.Instance.SetBGMMute()); break;
        case "onemore": Press(() => GameManager.OnOneMore()); break;
        case "home": Press(() => GameManager.OnGameToHome()); break;
        case "status": Status(); break;
        default: Console.WriteLine("commands: wait S, tap, start, pause, resume, sfx, bgm, onemore, home, status"); break;
    }
}

// Taps first, then calls the button's handler, then advances one frame so the press's effects are
// applied before the next command.
static void Press(Action button)
{
    Host.Tap(true);
    button();
    Host.Frame();
}

static void Status()
{
    if (Scenes.Current != "Game")
    {
        Console.WriteLine("scene " + Scenes.Current);
        return;
    }
    var stage = StageManager.Inst;
    var front = stage.GetCurrentFrontCharacter();
    // Counts spawned characters per level in ascending order, e.g. two at level one and one at
    // level two print "LV_1_WHITE 2, LV_2_YELLOW 1".
    var levels = stage.CurrentSpawnedCharacterList.GroupBy(c => c.myChrLevel).OrderBy(g => g.Key).Select(g => g.Key + " " + g.Count());
    Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
        "scene Game | score {0} | best {1} | meter {2} | visible {3} | front x {4} | time left {5:0.0} | tiles {6} | characters {7}",
        UIManager.Inst.ScoreText.text, UIManager.Inst.BestText.text, stage.minimapController.LeftMeterText.text,
        stage.minimapController.CurrentVisibleCountText.text, front == null ? "-" : front.myTransform.position.x.ToString("0.00", CultureInfo.InvariantCulture),
        Scenes.GameManager.LeftTime, stage.TracksList.Count, string.Join(", ", levels)));
}
