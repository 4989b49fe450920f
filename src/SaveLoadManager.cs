/*
 * Wraps PlayerPrefs in static getters, setters and incrementers for level, stars, current score,
 * high score, sessions and attempts. Incrementers read the stored value, add to it and write it
 * back. Attempt and session increments then send an analytics event with the new count, and a new
 * high score is also sent to GPGSManager.
 */
using UnityEngine;

public class SaveLoadManager : MonoBehaviour
{
    private const string KEY_LEVEL = "level";
    private const string KEY_STAR = "star";
    private const string KEY_CURRENT_SCORE = "score";
    private const string KEY_HIGH_SCORE = "highScore";
    private const string KEY_SESSION = "session";
    private const string KEY_ATTEMPT = "attempt";

    public static void increaseLevel()
    {
        int level = getLevel() + 1;
        PlayerPrefs.SetInt(KEY_LEVEL, level);
    }

    public static int getLevel()
    {
        // Defaults to 1, so a fresh install reads level 1, which PlusPoint awards as points.
        return PlayerPrefs.GetInt(KEY_LEVEL, 1);
    }

    public static void increaseStar(int i)
    {
        int star = getStar() + i;
        PlayerPrefs.SetInt(KEY_STAR, star);
    }

    public static int getStar()
    {
        return PlayerPrefs.GetInt(KEY_STAR, 0);
    }

    public static void setScore(int i)
    {
        // Called on every change through GameManager.score, so Start can restore the running
        // score.
        PlayerPrefs.SetInt(KEY_CURRENT_SCORE, i);
    }

    public static int getScore()
    {
        return PlayerPrefs.GetInt(KEY_CURRENT_SCORE, 0);
    }

    public static void setHighScore(int i)
    {
        PlayerPrefs.SetInt(KEY_HIGH_SCORE, i);
        GPGSManager.sendHighScore(i);
    }

    public static int getHighScore()
    {
        return PlayerPrefs.GetInt(KEY_HIGH_SCORE, 0);
    }

    public static void increaseAttempt()
    {
        PlayerPrefs.SetInt(KEY_ATTEMPT, getAttempt() + 1);

        // Reads the count just stored, so the first attempt sends ATTEMPT_1.
        MidAnalyticsManager.sendFirebaseLifeTimeEvent("ATTEMPT_" + getAttempt());
    }

    public static int getAttempt()
    {
        return PlayerPrefs.GetInt(KEY_ATTEMPT, 0);
    }

    public static void increaseSession()
    {
        PlayerPrefs.SetInt(KEY_SESSION, getSession() + 1);

        // The first session likewise sends SESSION_1.
        MidAnalyticsManager.sendFirebaseLifeTimeEvent("SESSION_" + getSession());
    }

    public static int getSession()
    {
        return PlayerPrefs.GetInt(KEY_SESSION, 0);
    }
}
