/*
 * Stores and reads the best score under the ObscuredPrefs key "HighScore".
 */
using CodeStage.AntiCheat.ObscuredTypes;

public static class DataManager
{
    public static int HighScore
    {
        get { return ObscuredPrefs.GetInt("HighScore"); }
    }

    public static void SetHighScore(int score)
    {
        ObscuredPrefs.SetInt("HighScore", score);
    }
}
