/*
 * Drives the UI: switching between menu and game screens, per-level colours, the progress bar, the
 * level-complete sequence and the continue offer. A single instance sits in a static field, which
 * AdManager uses to resume play after a finished rewarded video. The continue panel and AdManager
 * share state through AdManager's static answer and isWatchingRewarded flags. Every exit from the
 * panel (timeout, reward or refusal) sets answer to true. Nested serializable classes group
 * inspector references and level tuning values.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
    public UIs uis;
    public GameUtils gameUtils;
    public static UIManager instance;

    public ParticleSystem particle_confetti;

    /// <summary>
    /// The first instance becomes the singleton, and any later copy destroys its whole GameObject.
    /// </summary>
    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Destroy (gameObject);
        }
    }

    public void openMenu() {
        instance.uis.pnls.menu.SetActive (true);
        instance.uis.pnls.game.SetActive (false);
        
        // The camera background fades to the menu colour over 0.35 s.
        Camera.main.DOColor (gameUtils.menu_bgColor, .35f);
    }

    public void openGame() {
        instance.uis.pnls.menu.SetActive (false);

        // Level colours cycle through levelUtils by (level - 1) modulo its length, so levelUtils
        // must not be empty. With 4 entries, level 1 uses index 0 and level 5 wraps back to index
        // 0.
        instance.uis.imgs.bar.color = gameUtils.levelUtils[(SaveLoadManager.getLevel() - 1) % gameUtils.levelUtils.Length].barColor;

        Camera.main.DOColor (gameUtils.levelUtils[(SaveLoadManager.getLevel() - 1) % gameUtils.levelUtils.Length].bgColor, .35f);

        instance.uis.imgs.bar.fillAmount = 0;

        // The labels show the current and next level, for example 7 and 8.
        instance.uis.txts.bar_start.text = SaveLoadManager.getLevel().ToString();
        instance.uis.txts.bar_end.text = (SaveLoadManager.getLevel() + 1).ToString();
    }

    /// <summary>
    /// Maps height h linearly between the y positions of the first and last spawned obstacles. At
    /// least one obstacle must exist, and the two ends must differ. For example, with start 0, end
    /// 100 and h 25, the bar tweens to 0.25 over 0.35 s.
    /// </summary>
    public void fillBar(float h) {
        float start = LevelSpawner.instance.created_obs[0].transform.position.y;
        var cnt = LevelSpawner.instance.created_obs.Length;
        float end = LevelSpawner.instance.created_obs[cnt - 1].transform.position.y;

        uis.imgs.bar.DOFillAmount ((h - start) / (end - start), .35f);
    }

    public void setStarCount() {
        var count = SaveLoadManager.getStar ();
        Debug.Log (count);
        uis.txts.star_count.text = count.ToString ();
    }

    public void nextLevel() {
        // Input is blocked before the coroutine starts, so play stops during the confetti wait.
        GameManager.canPlay = false;

        StartCoroutine (nextLevelAnimation ());
    }

    /// <summary>
    /// The steps run in a fixed order: confetti, a 3 s wait, then chained OnComplete callbacks.
    /// These darken the overlay, slide the text in, hold it, slide it out, and finally end the
    /// level through GameManager.GameOver(false).
    /// </summary>
    IEnumerator nextLevelAnimation() {
        yield return new WaitForEndOfFrame ();

        particle_confetti.Play ();

        yield return new WaitForSeconds (3);

        uis.imgs.nextBg.color = new Color (0, 0, 0, 0);
        uis.pnls.nextLevel.gameObject.SetActive (true);
        // 1000 * up * 2 places the text at y = 2000 above its anchor, from where it drops to the
        // centre.
        uis.txts.lvl_completed.transform.localPosition = 1000 * Vector3.up * 2;

        uis.imgs.nextBg.DOColor (new Color (0, 0, 0, .7f), .35f).OnComplete (
            () => {
                uis.txts.lvl_completed.transform.DOLocalMove (Vector3.zero, .75f).OnComplete (
                    () => {
                        // Tweening to the position the text already holds works as a 1.5 s pause
                        // before it leaves.
                        uis.txts.lvl_completed.transform.DOLocalMove (Vector3.zero, 1.5f).OnComplete (
                            () => {
                                uis.txts.lvl_completed.transform.DOLocalMove (1000 * Vector3.up, .75f).OnComplete (
                                    () => {
                                        uis.pnls.nextLevel.gameObject.SetActive (false);

                                        GameManager.GameOver (false);
                                    }
                                );
                            }
                        );
                    }
                );
            }
        );
    }

    /// <summary>
    /// A 10-second countdown drains the timer from 1 to 0. If it runs out, the panel closes and
    /// answer becomes true while isWatchingRewarded keeps its previous value.
    /// </summary>
    public void openContinuePanel() {
        uis.pnls.pnl_continue.SetActive (true);
        uis.imgs.continueTimer.fillAmount = 1;

        uis.imgs.continueTimer.DOFillAmount (0, 10).OnComplete (
            () => {
                uis.pnls.pnl_continue.SetActive (false);
                AdManager.answer = true;
            }
        );
    }

    public void showRewarded() {
        AdManager.showRewarded ();
    }

    public void rateUs() {
        string url = "https://play.google.com/store/apps/details?id=" + Application.identifier;

        Application.OpenURL (url);
    }

    public void onContinue() {
        // Killing the countdown tween first stops its timeout callback from firing after the
        // player has already chosen.
        uis.imgs.continueTimer.DOKill ();
        uis.pnls.pnl_continue.SetActive (false);
        AdManager.isWatchingRewarded = true;
        AdManager.answer = true;
    }

    /// <summary>
    /// Declining also asks for an interstitial, which AdManager skips within 35 s of the last shown
    /// ad.
    /// </summary>
    public void noThanks() {
        uis.imgs.continueTimer.DOKill ();
        uis.pnls.pnl_continue.SetActive (false);
        AdManager.isWatchingRewarded = false;
        AdManager.answer = true;
        AdManager.showInterstitial ();
    }

    public void showLeaderboard() {
        GPGSManager.showLeaderboard ();
    }

    /// <summary>
    /// Groups the inspector references to texts, images and panels, so the scene can wire them in
    /// one field.
    /// </summary>
    [System.Serializable]
    public class UIs {
        public Txts txts;
        public Imgs imgs;
        public Panels pnls;
    }

    [System.Serializable]
    public class Txts {
        public Text bar_start;
        public Text bar_end;
        public Text score;
        public Text star_count;
        public Text lvl_completed;

        public Text highScore;
    }

    [System.Serializable]
    public class Imgs {
        public Image bar;
        public Image outBar;
        public Image continueTimer;
        public Image nextBg;
    }

    [System.Serializable]
    public class Panels {
        public GameObject menu;
        public GameObject game;
        public GameObject nextLevel;
        public GameObject pnl_continue;
    }

    [System.Serializable]
    public class GameUtils {
        public Color menu_bgColor;

        /// <summary>
        /// One colour set per level slot, indexed cyclically by openGame.
        /// </summary>
        public LevelUtils[] levelUtils;
        public LevelConfigs levelConfigs;
    }

    [System.Serializable]
    public class LevelUtils {
        public Color bgColor, barColor, circleColor;
    }

    /// <summary>
    /// Obstacle tuning values. Each special obstacle type has a minimum level and an integer
    /// chance.
    /// </summary>
    [System.Serializable]
    public class LevelConfigs {
        public float level_1_obs_interval;
        public int level_1_obs_count;
        public float level_1_obs_scale;

        public float level_default_obs_interval;
        public float level_obs_interval_increase_per_10_lvl;
        public int level_default_obs_count;
        public int level_obs_count_increase_per_5_lvl;
        public float level_default_obs_scale_min, level_default_obs_scale_max;
        public float level_obs_scale_increase_per_5_lvl, level_obs_scale_decrease_per_5_lvl;
        public int max_scale_config_level = 80;
        public int max_position_config_level = 80;
        public int max_count_config_level = 80;
        public int max_interval_config_level = 80;
        
        public int obs_with_ball_min_level = 5;
        public int obs_with_ball_chance = 20;

        public int obs_with_triangle_min_level = 10;
        public int obs_with_triangle_chance = 25;

        public int obs_with_three_circles_min_level = 15;
        public int obs_with_three_circles_chance = 20;

        public int obs_with_jumpBar_min_level = 25;
        public int obs_with_jumpBar_chance = 15;
    }
}
