using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;

    public DistanceJoint2D joint;
    public Rigidbody2D rigid;
    public TrailRenderer trail;
    public Animator anim;
    public PlusPoint plusPoint;

    // Speed along the rope and at the launch, in units per second.
    public float speed = 9f;
    public float launchSpeed = 9f;

    public Vector3 startPos;
    private Obstacle current;

    void Awake()
    {
        instance = this;
        startPos = transform.position;
    }

    void Start()
    {
        UIManager.instance.setStarCount();
    }

    void Update()
    {
        // While the idle animation plays, in the menu, the ball hangs at its start under the logo.
        if (anim.enabled) transform.position = startPos;

        if (GameManager.canPlay && Input.GetMouseButtonDown(0))
        {
            if (rigid.bodyType == RigidbodyType2D.Static)
            {
                // Resting at the level's start: the first tap throws the ball up into the first anchor.
                rigid.bodyType = RigidbodyType2D.Dynamic;
                rigid.velocity = Vector2.up * launchSpeed;
            }
            else if (joint.enabled)
            {
                release();
            }
        }

        if (joint.enabled)
        {
            // Circles the anchor clockwise; the joint holds the distance.
            Vector2 d = transform.position - current.transform.position;
            rigid.velocity = new Vector2(d.y, -d.x).normalized * speed;
        }
    }

    private void release()
    {
        joint.enabled = false;
        if (current == null) return;

        current.isAttached = false;
        current.lineRenderer.enabled = false;
    }

    public static void attach(Obstacle obs)
    {
        // The ring is hidden once it is caught, so an anchor is caught only once.
        if (!obs.outerCircle.enabled) return;

        instance.release();
        instance.current = obs;
        instance.joint.connectedBody = obs.rigid;
        instance.joint.distance = Vector2.Distance(instance.transform.position, obs.transform.position);
        instance.joint.enabled = true;
        obs.isAttached = true;
        obs.lineRenderer.enabled = true;

        instance.plusPoint.animate();
        UIManager.instance.fillBar(obs.transform.position.y);
        CameraHandler.move(obs.gameObject);
        CameraHandler.zoomOut(instance.joint.distance);

        var created = LevelSpawner.instance.created_obs;
        if (obs.gameObject == created[created.Length - 1])
        {
            MidAnalyticsManager.sendFirebaseLevelEvent(SaveLoadManager.getLevel(), true);
            UIManager.instance.nextLevel();
            instance.StartCoroutine(instance.levelUp());
        }
    }

    IEnumerator levelUp()
    {
        // Raised a frame later, once the last catch has scored at the level it was made in.
        yield return null;
        SaveLoadManager.increaseLevel();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Enemy" && GameManager.isRunning)
        {
            GameManager.GameOver();
        }
        else if (collision.gameObject == LevelSpawner.instance.star)
        {
            SaveLoadManager.increaseStar(1);
            collision.gameObject.SetActive(false);
            UIManager.instance.setStarCount();
        }
    }
}
