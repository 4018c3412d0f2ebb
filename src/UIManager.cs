/*
 * Drives the score and best labels and the home menu: Awake subscribes ShowMainPanel to the
 * return-home event and Start runs it once, so on entry and on each return it hides the best
 * banner, starts the main character's menu motion and a menu sound, and refreshes the best label
 * from DataManager. SetHighScore writes the current score label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager Inst;

    public MainCharacter mainCharacter;
    public Text ScoreText, BestText;
    public GameObject BestBanner, BeforeFirstTouchObject;

    void Awake()
    {
        Inst = this;
        GameManager.OnGameToHome += ShowMainPanel;
    }

    void Start()
    {
        ShowMainPanel();
    }

    // The main menu: on Start and on returning home.
    void ShowMainPanel()
    {
        BestBanner.SetActive(false);
        mainCharacter.SettingRandomMove();
        mainCharacter.DoMainPanelAnimation();
        SoundManager.Instance.RandomMainSound();
        SetIngameHighScore();
    }

    public void SetHighScore(int score)
    {
        ScoreText.text = score.ToString();
    }

    public void SetIngameHighScore()
    {
        BestText.text = DataManager.HighScore.ToString();
    }

    public void DoBestEvent()
    {
        BestBanner.SetActive(true);
        SoundManager.Instance.OnBestScoreEvent();
    }

    public void SetBeforeFirstTouch(bool isOn)
    {
        BeforeFirstTouchObject.SetActive(isOn);
    }
}
