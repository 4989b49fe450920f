/*
 * Builds each level. CreateLevel picks or reuses a seed and derives the anchor count, the spacing,
 * the scale range and the sideways spread from the saved level and UIManager's configs. It then
 * clones the inactive obstacle template upward from the player's start and gives each later anchor
 * a hazard or else a movement. Finally it puts the star between two neighbours, resets the ball
 * and turns play on. Everything goes through static instances, so their Awakes must have run
 * first.
 */
using UnityEngine;

public class LevelSpawner : MonoBehaviour
{
    public static LevelSpawner instance;

    public GameObject obstacle;
    public GameObject star;
    /// <summary>
    /// Replaced as a whole by each CreateLevel; attach treats its last entry as the level's goal.
    /// </summary>
    public GameObject[] created_obs = new GameObject[0];

    // Half the width that the anchors may spread to at the top level; the view is 7.5 units wide.
    public float max_spread = 2.5f;

    /// <summary>
    /// Kept between calls so that a continue can seed the same sequence again.
    /// </summary>
    private int seed;

    void Awake()
    {
        instance = this;
    }

    public static void CreateLevel(bool isContinue)
    {
        // A continue builds the lost level again from the same seed, so its layout repeats.
        if (!isContinue) instance.seed = Random.Range(0, int.MaxValue);
        // Every draw below comes from this seed (hazards, moves, scales and the star's gap), so a
        // continue repeats them all.
        Random.InitState(instance.seed);

        var c = UIManager.instance.gameUtils.levelConfigs;
        int lvl = SaveLoadManager.getLevel();

        int count = c.level_1_obs_count;
        float interval = c.level_1_obs_interval;
        float minScale = c.level_1_obs_scale, maxScale = c.level_1_obs_scale;
        if (lvl > 1)
        {
            // Integer division steps these every 5 or 10 levels. At level 12, with Scene's values
            // and caps of at least 12, count is 4 + 12/5 = 6, interval is 3.5 + 0.25 = 3.75, and
            // scale runs from 0.76 to 1.24.
            count = c.level_default_obs_count + c.level_obs_count_increase_per_5_lvl * (Mathf.Min(lvl, c.max_count_config_level) / 5);
            interval = c.level_default_obs_interval + c.level_obs_interval_increase_per_10_lvl * (Mathf.Min(lvl, c.max_interval_config_level) / 10);
            int steps = Mathf.Min(lvl, c.max_scale_config_level) / 5;
            minScale = c.level_default_obs_scale_min - c.level_obs_scale_decrease_per_5_lvl * steps;
            maxScale = c.level_default_obs_scale_max + c.level_obs_scale_increase_per_5_lvl * steps;
        }
        // At level 5 with a cap of 10, this gives 2.5 * 5 / 10 = 1.25, so x falls between -1.25
        // and 1.25.
        float spread = instance.max_spread * Mathf.Min(lvl, c.max_position_config_level) / c.max_position_config_level;

        // The first anchor stands straight above the ball's start.
        var created = new GameObject[count];
        Vector3 pos = PlayerController.instance.startPos;
        for (int i = 0; i < count; i++)
        {
            // Each anchor climbs by interval from the one before, so the first sits at startPos.y
            // + interval.
            pos = new Vector3(i == 0 ? pos.x : Random.Range(-spread, spread), pos.y + interval, 0);
            created[i] = Instantiate(instance.obstacle, pos, Quaternion.identity);
            created[i].SetActive(true);

            var obs = created[i].GetComponent<Obstacle>();
            // The first anchor gets neither a hazard nor a move. addHazard runs at any level and
            // draws its numbers, but a move is chosen only above level 1 and only when no hazard
            // was added.
            if (i > 0 && !addHazard(obs, lvl, c) && lvl > 1)
            {
                // Still, moving or resizing at even odds.
                int kind = Random.Range(0, 3);
                if (kind == 1) obs.setMoving();
                obs.resizing = kind == 2;
            }
            obs.setScale(Random.Range(minScale, maxScale));
        }

        // The int range leaves out its top, so gap runs from 0 to count - 2: with 4 anchors, the
        // star takes one of the three gaps.
        int gap = Random.Range(0, count - 1);
        instance.star.transform.position = (created[gap].transform.position + created[gap + 1].transform.position) * 0.5f;
        instance.star.SetActive(true);
        instance.created_obs = created;

        var player = PlayerController.instance;
        player.transform.position = player.startPos;
        // The ball goes back to rest at the start and waits for the launch tap.
        player.rigid.bodyType = RigidbodyType2D.Static;
        UIManager.instance.uis.pnls.game.SetActive(true);
        GameManager.isRunning = true;
        GameManager.canPlay = true;
    }

    // At most one hazard an anchor, tried in this order, each from its level at its chance in 100.
    private static bool addHazard(Obstacle obs, int lvl, UIManager.LevelConfigs c)
    {
        if (lvl >= c.obs_with_ball_min_level && Random.Range(0, 100) < c.obs_with_ball_chance)
        {
            obs.has_balls = true;
            obs.balls[0].gameObject.SetActive(true);
        }
        else if (lvl >= c.obs_with_triangle_min_level && Random.Range(0, 100) < c.obs_with_triangle_chance)
        {
            obs.has_triangles = true;
            foreach (GameObject t in obs.triangles) t.SetActive(true);
        }
        else if (lvl >= c.obs_with_three_circles_min_level && Random.Range(0, 100) < c.obs_with_three_circles_chance)
        {
            obs.has_balls = true;
            foreach (RotateAround ba in obs.balls) ba.gameObject.SetActive(true);
        }
        else if (lvl >= c.obs_with_jumpBar_min_level && Random.Range(0, 100) < c.obs_with_jumpBar_chance)
        {
            obs.hasJump = true;
            foreach (GameObject t in obs.jumpBars) t.SetActive(true);
        }
        else
        {
            return false;
        }
        return true;
    }
}
