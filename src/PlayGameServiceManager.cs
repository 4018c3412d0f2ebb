/*
 * Forwards the best score to the leaderboard and marks a level's achievement fully done (progress
 * 100) through Unity's Social API, with no callback.
 */
using UnityEngine;

public class PlayGameServiceManager : MonoBehaviour
{
    public static PlayGameServiceManager Instance;

    public string LeaderboardID;
    public string[] AchievementIDs; // One per character level; index 0 is unused.

    void Awake()
    {
        Instance = this;
    }

    public void CheckAchiveBestScore(int score)
    {
        Social.ReportScore(score, LeaderboardID, null);
    }

    public void CheckAchiveChracter(int level)
    {
        Social.ReportProgress(AchievementIDs[level], 100, null);
    }
}
