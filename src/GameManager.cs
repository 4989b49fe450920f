/*
 * Runs the round lifecycle through static flags and one persistent instance. GameOver freezes the
 * player and starts dieAnim, which drains the UI bar and then offers the continue panel or shows
 * an interstitial. It waits for AdManager.answer, clears spawned obstacles and resets the player,
 * camera and logo line. It then either resets the score, restarts through QuickStart, or resumes
 * through ContinueRoutine. StartLevel returns early while canStart is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static bool isRunning, canPlay;
    public LogoLine logoLine;
    public static GameManager instance;
    public static bool canStart = true;
    /// <summary>
    /// -999 makes the first award look far older than 1.5 seconds, so PlusPoint does not double it.
    /// </summary>
    public static float last_attached_time = -999f;

    public static int m_score;

    /// <summary>
    /// Every assignment, including += from PlusPoint, saves the value and rewrites the score text
    /// as four digits, so 42 shows as 0042.
    /// </summary>
    public static int score
    {
        get
        {
            return m_score;
        }
        set
        {
            m_score = value;
            SaveLoadManager.setScore(value);
            UIManager.instance.uis.txts.score.text = value.ToString("0000");
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Runs before the singleton check, so a duplicate about to be destroyed also writes the
        // text.
        UIManager.instance.uis.txts.highScore.text = SaveLoadManager.getHighScore().ToString("0000");

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        score = SaveLoadManager.getScore();
    }

    public static void GameOver(bool resetScore = true)
    {
        MidAnalyticsManager.sendFirebaseLevelEvent(SaveLoadManager.getLevel(), false);
        isRunning = false;
        canPlay = false;
        // Cleared so StartLevel returns early until dieAnim finishes.
        canStart = false;

        PlayerController.instance.joint.enabled = false;
        PlayerController.instance.rigid.bodyType = RigidbodyType2D.Static;
        instance.StartCoroutine(instance.dieAnim(resetScore));
    }

    IEnumerator dieAnim(bool isResetScore)
    {
        yield return new WaitForEndOfFrame();

        // The bar's fill, from 0 to 1, becomes the drain time in seconds, so a full bar empties in
        // one second.
        float delay = UIManager.instance.uis.imgs.bar.fillAmount;

        // ANIMATE MID CIRCLE
        UIManager.instance.uis.imgs.outBar.gameObject.transform.DOScale(1.2f, delay);
        UIManager.instance.uis.imgs.bar.DOFillAmount(0f, delay).OnComplete(delegate
        {
            UIManager.instance.uis.imgs.outBar.gameObject.transform.DOScale(1f, 0.15f);
        });

        yield return new WaitForSeconds(delay + 0.2f);

        yield return new WaitForSeconds(0.1f);

        // SHOW INT AD ONLY IF REWARDED IS NOT USED/CLOSED 
        if (isResetScore && AdManager.canShowRewarded() && !AdManager.isRewardedUsed)
        {
            // Holds the routine at the WaitUntil below until other code sets answer true.
            AdManager.answer = false;
            UIManager.instance.openContinuePanel();
        }
        else
        {
            // Set true first so the wait below passes at once on this path.
            AdManager.answer = true;
            AdManager.showInterstitial();
        }

        yield return new WaitUntil(() => AdManager.answer == true);

        foreach (GameObject go in LevelSpawner.instance.created_obs)
        {
            Destroy(go);
        }

        // A rewarded view in progress means a continue, so the score is kept and the menu stays
        // closed.
        if (AdManager.isWatchingRewarded) isResetScore = false;

        if (isResetScore)
        {
            AdManager.isRewardedUsed = false;
            UIManager.instance.openMenu();
        }

        PlayerController.instance.trail.enabled = false;
        PlayerController.instance.trail.Clear();
        PlayerController.instance.anim.enabled = true;
        PlayerController.instance.rigid.bodyType = RigidbodyType2D.Static;

        instance.logoLine.canAttach = true;
        // Returns the camera to the origin, 10 units back, undoing any move offset.
        Camera.main.transform.position = Vector3.zero + Vector3.back * 10f;

        LevelSpawner.instance.star.SetActive(false);

        PlayerController.instance.gameObject.transform.rotation = Quaternion.identity;
        CameraHandler.instance.setCameraOrt();

        // Checked before the score is reset below, so the round's score is the one tested.
        if (score > SaveLoadManager.getHighScore())
        {
            sendHighScore(score);
        }

        yield return new WaitForEndOfFrame();

        // Three outcomes: reset to 0 and stay in the menu, restart at once with the score kept, or
        // continue after a rewarded view.
        if (isResetScore) score = 0;
        else if (!AdManager.isWatchingRewarded) instance.StartCoroutine(instance.QuickStart());
        else if (AdManager.isWatchingRewarded) onContinue();

        yield return new WaitForEndOfFrame();

        canStart = true;
    }

    public void StartLevel(bool isContinue = false)
    {
        if (!canStart)
        {
            return;
        }

        // A continue clears canStart, so later calls return early until it is set true again; only
        // fresh starts count an attempt.
        if (isContinue)
        {
            canStart = false;
        }
        else
        {
            SaveLoadManager.increaseAttempt();
        }    

        SaveLoadManager.increaseSession();

        UIManager.instance.openGame();
        logoLine.canAttach = false;
        LevelSpawner.CreateLevel(isContinue);
        PlayerController.instance.trail.enabled = true;
        PlayerController.instance.anim.enabled = false;
    }

    private static void onContinue()
    {
        instance.StartCoroutine(instance.ContinueRoutine());
    }

    IEnumerator ContinueRoutine()
    {
        yield return new WaitForEndOfFrame();

        // Marks the rewarded continue as spent, so the next death goes to the interstitial path;
        // dieAnim clears it when the score is reset.
        AdManager.isRewardedUsed = true;
        AdManager.isWatchingRewarded = false;

        isRunning = false;
        canPlay = false;

        UIManager.instance.openGame();
        // Opens the game UI but hides its panel during the half-second pause before the level is
        // rebuilt.
        UIManager.instance.uis.pnls.game.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        StartLevel(true);
    }

    IEnumerator QuickStart()
    {
        // Unlike ContinueRoutine, this sets isRunning true, which PlusPoint.animate requires.
        isRunning = true;
        canPlay = false;

        UIManager.instance.openGame();
        UIManager.instance.uis.pnls.game.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        // Set again so the canStart check in StartLevel does not refuse this start.
        canStart = true;
        StartLevel(false);
    }

    private static void sendHighScore(int s)
    {
        SaveLoadManager.setHighScore(s);
        UIManager.instance.uis.txts.highScore.text = s.ToString("0000");
    }
}
