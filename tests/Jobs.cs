// One test a job of shared/JOBS.md, each from the start as a player runs it.
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Each test calls Open first, which resets the game's static state and rebuilds the scene, so no
/// test depends on another. The assembly attribute in Play turns off parallel runs, because every
/// test shares that static state.
/// </summary>
public class Jobs
{
    [Fact]
    public void OpeningShowsWhatWasSavedAndSetsUpTheServices()
    {
        // The first Open only clears the prefs. The values are saved after it, and the second Open
        // keeps them, so the game reads them at launch as it would after a restart.
        Open();
        PlayerPrefs.SetInt("highScore", 12);
        PlayerPrefs.SetInt("score", 5);
        PlayerPrefs.SetInt("star", 3);
        Open(keepPrefs: true);

        // Scores are padded to four digits, so 12 shows as "0012", but the star count is not
        // padded.
        Assert.Equal(("0012", "0005", "3"), (ui.txts.highScore.text, ui.txts.score.text, ui.txts.star_count.text));
        Assert.True(ui.pnls.menu.activeSelf);
        // An orthographic camera sees twice its size vertically, and multiplying by the aspect
        // ratio gives the visible width. That width must be 7.5 world units, checked to three
        // decimal places.
        Assert.Equal(7.5f, Camera.main.orthographicSize * 2 * Screen.width / Screen.height, 3);
        var rope = GameManager.instance.logoLine.lineRenderer;
        Assert.True(rope.enabled);
        Assert.Equal(ball.transform.position.y, rope.GetPosition(1).y);
        // The two ad types are ORed into one flag, so both must be loaded.
        Assert.True(Appodeal.isLoaded(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO));
        Assert.True(Social.localUser.authenticated);
        Assert.Equal("YOUR_APPODEAL_ANDROID_APP_KEY", Appodeal.appKey);
        // The setup runs before the scene is built, so the game sees the iPhone platform when it
        // picks its app key.
        Open(() => Application.platform = RuntimePlatform.IPhonePlayer);
        Assert.Equal("YOUR_APPODEAL_IOS_APP_KEY", Appodeal.appKey);
    }

    [Fact]
    public void PlayStartsTheLevel()
    {
        Open();
        Click("play");
        // One frame lets the click's changes take effect before they are checked.
        Engine.Frame();

        Assert.Contains("Analytics: LifeTime ATTEMPT_1=1", Output);
        Assert.Contains("Analytics: LifeTime SESSION_1=1", Output);
        Assert.False(ui.pnls.menu.activeSelf);
        Assert.True(ui.pnls.game.activeSelf);
        Assert.False(GameManager.instance.logoLine.lineRenderer.enabled);
        // At level 1 the progress bar is labelled with the current level and the next one.
        Assert.Equal(("1", "2"), (ui.txts.bar_start.text, ui.txts.bar_end.text));
        Assert.Equal(UIManager.instance.gameUtils.levelUtils[0].barColor, ui.imgs.bar.color);
        Assert.Equal(3, anchors.Length);
        Assert.True(GameManager.isRunning && GameManager.canPlay);
    }

    [Fact]
    public void ATapThrowsTheBallAndAnAnchorCatchesIt()
    {
        Open();
        Start();
        var first = anchors[0].GetComponent<Obstacle>();
        Assert.True(first.isAttached && first.lineRenderer.enabled && !first.outerCircle.enabled);
        // The camera settles three units below the anchor that holds the ball.
        Assert.Equal(first.transform.position.y - 3, Camera.main.transform.position.y, 2);
        // The first catch scores 1, and that score is already saved to prefs.
        Assert.Equal(("0001", 1), (ui.txts.score.text, PlayerPrefs.GetInt("score", 0)));

        Throw();
        Engine.Run(0.5f);
        Assert.False(first.isAttached || first.lineRenderer.enabled);
        // After catching the second of three anchors, the bar is half full.
        Assert.Equal(0.5f, ui.imgs.bar.fillAmount, 2);
        Assert.True(GameManager.score > 1);
    }

    [Fact]
    public void AnchorsCarryHazardsThatEndTheRun()
    {
        Open();
        PlayerPrefs.SetInt("level", 5);
        // A 100 percent chance puts a hazard ball on every anchor after the first, which
        // anchors[1] relies on.
        UIManager.instance.gameUtils.levelConfigs.obs_with_ball_chance = 100;
        Click("play");
        var hazard = anchors[1].GetComponent<Obstacle>().balls[0];
        Assert.True(hazard.gameObject.activeSelf);
        var at = hazard.transform.position;
        Engine.Run(0.5f);
        Assert.NotEqual(at, hazard.transform.position);

        // The ball is moved onto the hazard rather than flown there, so the collision is certain.
        ball.transform.position = hazard.transform.position;
        Engine.Run(0.1f);
        Assert.Contains("Analytics: LEVEL_5 Fail=1", Output);
        Assert.False(GameManager.isRunning);
    }

    [Fact]
    public void FallingEndsTheRunAndKeepsTheHighScore()
    {
        Open();
        Start();
        Fall();

        Assert.Contains("Analytics: LEVEL_1 Fail=1", Output);
        Assert.Contains("Ad: interstitial played", Output);
        Assert.True(ui.pnls.menu.activeSelf);
        // The score display goes back to zero, while the run's single point becomes the high
        // score.
        Assert.Equal(("0000", "0001"), (ui.txts.score.text, ui.txts.highScore.text));
        Assert.Equal(1, PlayerPrefs.GetInt("highScore", 0));
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: 1 reported", Output);
    }

    [Fact]
    public void AWatchedVideoContinuesTheSameLevel()
    {
        Open();
        // With two attempts already saved, this run is the third, which is the first run that gets
        // the continue offer.
        PlayerPrefs.SetInt("attempt", 2);
        Start();
        // The anchors' x positions are recorded, so the test can later show that continuing keeps
        // this layout instead of building a new one.
        var layout = anchors.Select(a => a.transform.position.x).ToArray();
        Fall();

        Assert.True(ui.pnls.pnl_continue.activeSelf);
        Engine.Run(0.9f);
        // The timer's fill grows with elapsed time, here 0.9 after 0.9 seconds.
        Assert.Equal(0.9f, ui.imgs.continueTimer.fillAmount, 2);
        Click("continue");
        Engine.Run(1);
        Assert.Contains("Ad: rewarded video played", Output);
        Assert.True(ui.pnls.game.activeSelf && GameManager.canPlay);
        Assert.Equal(layout, anchors.Select(a => a.transform.position.x));
        Assert.Equal("0001", ui.txts.score.text);
    }

    [Fact]
    public void CatchingTheLastAnchorRaisesTheLevel()
    {
        Open();
        Start();
        // Two throws reach anchors 1 and 2, and anchor 2 is the last of level 1's three.
        Throw();
        Throw();
        Engine.Frame();
        Assert.Contains("Analytics: LEVEL_1 Success=1", Output);
        Assert.Equal(2, SaveLoadManager.getLevel());
        Assert.True(UIManager.instance.particle_confetti.isPlaying);
        // The score is recorded here so the test can check that it carries into the next level
        // unchanged.
        int score = GameManager.score;

        // The next-level panel is up 3.5 seconds after the catch and gone 5 seconds later.
        Engine.Run(3.5f);
        Assert.True(ui.pnls.nextLevel.activeSelf);
        Engine.Run(5);
        Assert.False(ui.pnls.nextLevel.activeSelf);
        Assert.True(ui.pnls.game.activeSelf && GameManager.canPlay);
        Assert.Equal(("2", 4), (ui.txts.bar_start.text, anchors.Length));
        Assert.Equal(score, GameManager.score);
    }

    [Fact]
    public void TheStarAddsOne()
    {
        Open();
        Start();
        Touch(LevelSpawner.instance.star);

        Assert.False(LevelSpawner.instance.star.activeSelf);
        Assert.Equal(("1", 1), (ui.txts.star_count.text, PlayerPrefs.GetInt("star", 0)));
    }

    [Fact]
    public void TheLeaderboardButtonSignsInFirst()
    {
        // With no network at launch, the first click cannot sign the player in.
        Open(() => Application.internetReachability = NetworkReachability.NotReachable);
        Click("leaderboard");
        Assert.False(Social.localUser.authenticated);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Click("leaderboard");
        Assert.True(Social.localUser.authenticated);
        // The click that signs in shows no board; only the next click reports the best score.
        Assert.DoesNotContain("best", Output);
        Click("leaderboard");
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: best 0", Output);
    }

    [Fact]
    public void RateUsOpensTheStorePage()
    {
        Open();
        Click("rate");
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=" + Application.identifier, Output);
    }

    [Fact]
    public void FocusResumesTheAdService()
    {
        Open();
        // Gaining focus is what resumes the ad service.
        Engine.Focus(true);
        Assert.Contains("Ad: service resumed", Output);
    }
}
