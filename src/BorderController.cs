/*
 * Ends the game when an object tagged Player enters this trigger, and can pin the border below the
 * camera's bottom edge.
 */
using UnityEngine;

public class BorderController : MonoBehaviour
{
    public bool fixPos;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag != "Player") return;

        GameManager.GameOver();
    }

    private void Update()
    {
        if (fixPos)
        {
            // Example: orthographic size 5 gives local y -6.76, so the offset grows as the camera
            // zooms out.
            float pos = (Camera.main.orthographicSize + 1.76f) * -1f;
            transform.localPosition = new Vector3(0, pos, 0);
        }
    }
}
