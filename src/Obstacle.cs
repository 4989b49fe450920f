/*
 * Controls one obstacle circle. When the player enters its trigger, it attaches through
 * PlayerController.attach, hides its outer ring and one set of hazard children, and stops sliding.
 * Each frame it can draw a line to the player, pulse the ring between scale limits fixed by the
 * first setScale call, and slide between x limits fixed by setMoving. Each oscillation flips a
 * direction flag once its limit is passed.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public bool isAttached;

    public Rigidbody2D rigid;

    public SpriteRenderer outerCircle;
    public SpriteRenderer innerDot;
    public CircleCollider2D collider;


    /// <summary>
    /// -1 marks the limits as unset; setScale fills them on its first call made while resizing is
    /// true.
    /// </summary>
    private float minScale = -1f;
    private float maxScale = -1f;

    /// <summary>
    /// Direction flags for the two oscillations: shrinking first and moving right first.
    /// </summary>
    private bool s_down = true;
    private bool g_right = true;

    // movement
    public bool moving;
    public bool resizing;
    public bool has_balls;
    public bool has_triangles;
    public bool hasJump;

    public float move_step;
    public float zoom_step;

    /// <summary>
    /// Set only by setMoving; until then both keep the float default of 0.
    /// </summary>
    private float min_move, max_move;

    public RotateAround[] balls;
    public GameObject[] triangles;
    public GameObject[] jumpBars;

    public LineRenderer lineRenderer;

    // Update is called once per frame
    void Update()
    {
        if (isAttached)
        {
            lineRenderer.SetPosition(0, transform.position + Vector3.forward * 10f);
            lineRenderer.SetPosition(1, PlayerController.instance.transform.localPosition);
        }

        if (resizing)
        {
            // zoom in and out
            if (gameObject.activeSelf)
            {
                if (s_down)
                {
                    // Example: a starting scale of 1 gives limits 0.667 and 1.667, so the ring
                    // shrinks for about 0.67 s, then grows for about 2 s.
                    if (getScale() >= minScale)
                    {
                        // Scales by 0.5 a second of game time. It turns around when the scale
                        // drops below minScale.
                        setScale(getScale() - 0.5f * Time.deltaTime);
                    }
                    else
                    {
                        s_down = false;
                    }
                }
                else
                {
                    // Grows until the scale passes maxScale, then flips back to shrinking, so each
                    // limit is overshot by at most one frame's step.
                    if (getScale() <= maxScale)
                    {
                        setScale(getScale() + 0.5f * Time.deltaTime);
                    }
                    else
                    {
                        s_down = true;
                    }                  
                }
            }
        }
        
        if (moving)
        {
            // go left and right
            if (gameObject.activeSelf)
            {
                if (g_right)
                {
                    // Moves between limits set by setMoving, at 0.5 units a second of game
                    // time.
                    if (rigid.gameObject.transform.position.x <= max_move)
                    {
                        // Moves the rigidbody's transform directly instead of through physics
                        // forces.
                        rigid.gameObject.transform.position += Vector3.right * 0.5f * Time.deltaTime; 
                    }
                    else
                    {
                        // Flips only after x passes max_move, so the slide overshoots by at most
                        // one frame's step.
                        g_right = false;
                    }
                }
                else
                {
                    if (rigid.gameObject.transform.position.x >= min_move)
                    {
                        rigid.gameObject.transform.position -= Vector3.right * 0.5f * Time.deltaTime;
                    }
                    else
                    {
                        g_right = true;
                    }
                }
            }            
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag != "Player") return;

        PlayerController.attach(this);
        outerCircle.enabled = false;

        // Checked in order, so only the first set whose flag is true is hidden.
        if (has_balls)
        {
            disableBalls();
        }
        else if (has_triangles)
        {
            disableTriangles();
        }
        else if (hasJump)
        {
            disableJumpBars();
        }

        // Stops the sideways slide once attached; resizing is left as it was.
        moving = false;
    }

    private void disableBalls()
    {
        // Disabling each ball also stops its spin through RotateAround.OnDisable.
        foreach(RotateAround ba in balls)
        {
            ba.gameObject.SetActive(false);
        }
    }

    private void disableTriangles()
    {
        foreach(GameObject t in triangles)
        {
            t.SetActive(false);
        }
    }

    private void disableJumpBars()
    {
        foreach (GameObject t in jumpBars)
        {
            t.SetActive(false);
        }
    }

    public void setScale(float x)
    {
        outerCircle.transform.localScale = Vector3.one * x;

        if (resizing && minScale < 0)
        {
            // Example: a first scale of 1.5 gives minScale 1 and maxScale 2.5.
            minScale = (outerCircle.transform.localScale.x / 1.5f);
            maxScale = outerCircle.transform.localScale.x + minScale;
        }
    }

    public float getScale()
    {
        return outerCircle.transform.localScale.x;
    }

    public void setMoving(bool isMoving = true)
    {
        // Each call picks a new half-range of 1 to 2 units around the current x; at x 0 with rand
        // 1.5, the limits are -1.5 and 1.5.
        float rand = Random.Range(1f, 2f);
        min_move = (rigid.gameObject.transform.position + Vector3.left * rand).x;
        // Subtracting left adds right, so this is the right-hand limit.
        max_move = (rigid.gameObject.transform.position - Vector3.left * rand).x;
        moving = isMoving;
    }
}
