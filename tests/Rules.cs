// The rules that the jobs rest on.
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// These tests check the rules the jobs rely on by rebuilding levels directly and forcing the
/// chance settings in the level configs.
/// </summary>
public class Rules
{
    [Fact]
    public void LevelsGrowByTheConfigsUpToTheirCaps()
    {
        Open();
        // Each tuple holds a level, its anchor count, the vertical gap between the first two
        // anchors, and the allowed range of anchor scale. At level 1 every scale is exactly 1, and
        // level 200 sits at the caps.
        foreach (var (level, count, interval, min, max) in new[] { (1, 3, 3.5f, 1f, 1f), (10, 6, 3.75f, 0.76f, 1.24f), (200, 20, 5.5f, 0.48f, 1.52f) })
        {
            PlayerPrefs.SetInt("level", level);
            // Passing false rebuilds the level's anchors from the saved level without starting
            // play.
            LevelSpawner.CreateLevel(false);
            Assert.Equal(count, anchors.Length);
            Assert.Equal(interval, anchors[1].transform.position.y - anchors[0].transform.position.y, 3);
            var scales = anchors.Select(a => a.GetComponent<Obstacle>().getScale()).ToArray();
            Assert.All(scales, s => Assert.InRange(s, min, max));
            // When the range is a single value all scales are equal; otherwise they must differ.
            Assert.Equal(min == max, scales.Distinct().Count() == 1);
            Assert.All(anchors, a => Assert.InRange(a.transform.position.x, -2.5f, 2.5f));
        }
        // After the loop, level 200 must have at least one anchor left of -1, so positions are not
        // bunched around the centre.
        Assert.Contains(anchors, a => a.transform.position.x < -1);
    }

    [Fact]
    public void HazardsComeInTheirOrderFromTheirLevels()
    {
        Open();
        var c = UIManager.instance.gameUtils.levelConfigs;
        // Thirty anchors make the forced chances show on many anchors at once.
        c.level_default_obs_count = 30;
        c.obs_with_jumpBar_chance = 100;
        // Each tuple is a level, how many earlier hazard kinds get their chance set to zero, and a
        // test that every anchor after the first must pass. At level 10 the ball chance is 0 and
        // the triangle chance is 100, so every anchor gets triangles. At level 4 nothing appears
        // even at 100 percent.
        foreach (var (level, skipped, shown) in new (int, int, System.Func<Obstacle, bool>)[] {
            (4, 0, o => !o.has_balls && !o.has_triangles && !o.hasJump),
            (5, 0, o => o.has_balls && o.balls[0].gameObject.activeSelf && !o.balls[1].gameObject.activeSelf),
            (10, 1, o => o.has_triangles && o.triangles.All(t => t.activeSelf)),
            (15, 2, o => o.has_balls && o.balls.All(b => b.gameObject.activeSelf)),
            (25, 3, o => o.hasJump && o.jumpBars.All(t => t.activeSelf)) })
        {
            c.obs_with_ball_chance = skipped > 0 ? 0 : 100;
            c.obs_with_triangle_chance = skipped > 1 ? 0 : 100;
            c.obs_with_three_circles_chance = skipped > 2 ? 0 : 100;
            PlayerPrefs.SetInt("level", level);
            LevelSpawner.CreateLevel(false);
            var obs = anchors.Select(a => a.GetComponent<Obstacle>()).ToArray();
            // The first anchor never carries a hazard at any level.
            Assert.False(obs[0].has_balls || obs[0].has_triangles || obs[0].hasJump);
            Assert.All(obs.Skip(1), o => Assert.True(shown(o)));
        }

        // With no hazard, from level 2 on: still, moving or resizing.
        PlayerPrefs.SetInt("level", 4);
        LevelSpawner.CreateLevel(false);
        var kinds = anchors.Skip(1).Select(a => a.GetComponent<Obstacle>()).GroupBy(o => (o.moving, o.resizing)).Select(g => g.Key);
        // Only the three kinds appear, and no anchor both moves and resizes.
        Assert.Equal(new[] { (false, false), (false, true), (true, false) }, kinds.OrderBy(k => k));
    }

    [Fact]
    public void CatchesWithinOneAndAHalfSecondsScoreDouble()
    {
        Open();
        // Five anchors keep the two catches from finishing the level.
        UIManager.instance.gameUtils.levelConfigs.level_1_obs_count = 5;
        Start();
        // Catching 1.1 seconds after the last catch adds 1, shown as a black "+1". The next catch
        // within 1.1 seconds adds 2 in red, which takes the score from 2 to 4.
        Engine.Run(1.1f);
        Touch(anchors[1], 0.8f);
        Assert.Equal((2, "+1", Color.black), (GameManager.score, ball.plusPoint.txt.text, ball.plusPoint.txt.color));
        Engine.Run(1.1f);
        Touch(anchors[2], 0.8f);
        Assert.Equal((4, "+2", Color.red), (GameManager.score, ball.plusPoint.txt.text, ball.plusPoint.txt.color));
    }

    [Fact]
    public void AnAnchorIsCaughtOnce()
    {
        Open();
        Start();
        LetGo();
        // Touching the anchor the ball just left neither reattaches the ball nor scores again.
        Touch(anchors[0], 0.8f);
        Assert.Equal((-1, 1), (On, GameManager.score));
    }

    [Fact]
    public void TheContinueOfferComesFromTheThirdAttemptOnceARun()
    {
        // One saved attempt makes the first run the second attempt, which ends in the menu, and
        // the second run the third, which gets the offer. The fall after continuing ends in the
        // menu, so the offer comes only once per run.
        Open(() => PlayerPrefs.SetInt("attempt", 1));
        Start();
        Fall();
        Assert.True(ui.pnls.menu.activeSelf);
        Start();
        Fall();
        Assert.True(ui.pnls.pnl_continue.activeSelf);
        Click("continue");
        Engine.Run(1);
        Engine.Tap();
        Engine.Run(1);
        Fall();
        Assert.True(ui.pnls.menu.activeSelf);
    }

    [Fact]
    public void TheContinueOfferOtherwiseEndsInTheMenu()
    {
        Open(() => PlayerPrefs.SetInt("attempt", 2));
        Start();
        Fall();
        // Letting the offer run out for 10 seconds ends in the menu with no ad.
        Engine.Run(10);
        Assert.True(ui.pnls.menu.activeSelf && !ui.pnls.pnl_continue.activeSelf);
        Assert.DoesNotContain("Ad:", Output);

        Start();
        Fall();
        Click("nothanks");
        Engine.Run(0.1f);
        Assert.True(ui.pnls.menu.activeSelf);
        Assert.Contains("Ad: interstitial played", Output);

        // A video closed early is a loss, and the level does not go on.
        Start();
        Fall();
        // The handler is called directly with false to stand for a video closed early.
        GameManager.instance.GetComponent<AdManager>().onRewardedVideoClosed(false);
        Engine.Run(12);
        // Five pieces means "LEVEL_1 Fail" appears four times across the three runs.
        Assert.Equal(5, Output.Split("LEVEL_1 Fail").Length);
        Assert.True(ui.pnls.menu.activeSelf);
        Assert.Equal("0000", ui.txts.score.text);
    }

    [Fact]
    public void InterstitialsComeAtLeast35SecondsApart()
    {
        Open();
        Start();
        Fall();
        Engine.Run(25);
        Start();
        Fall();
        // Two pieces means the second fall, 25 seconds after the first ad, showed no interstitial.
        Assert.Equal(2, Output.Split("Ad: interstitial played").Length);

        Engine.Run(6);
        Start();
        Fall();
        Click("nothanks");
        // Six more seconds is past 35 seconds since the first ad, so declining the offer shows a
        // second interstitial.
        Assert.Equal(3, Output.Split("Ad: interstitial played").Length);
    }
}
