/*
 * Sizes the main camera's orthographic view from the screen's aspect ratio, and tweens camera
 * position and size with DOTween. A static instance is kept; a later copy destroys its own object,
 * but its Awake still resizes the camera.
 */
using UnityEngine;
using DG.Tweening;

public class CameraHandler : MonoBehaviour
{
    public static CameraHandler instance;
    public BoxCollider2D boxCol;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        setCameraOrt();
    }

    public void setCameraOrt()
    {
        float height = Screen.height;
        float width = Screen.width;

        // Height over width, so a 1920 by 1080 portrait screen gives about 1.78.
        float deviceAspectRatio = height / width;

        float viewHeight = 7.5f * deviceAspectRatio;
        // Orthographic size is half the visible height, so a ratio of 2 gives a view height of 15
        // and a size of 7.5, and the visible width is always 7.5 units.
        float size = viewHeight * 0.5f;

        Camera.main.orthographicSize = size;
    }

    public static void setBgColor(int i)
    {
    }

    public static void move(GameObject go)
    {
        // Keeps only the target's y, places the camera 3 units below it and 10 back over 0.55
        // seconds, and sets x to 0.
        Camera.main.transform.DOMove(go.transform.position.y * Vector3.up + Vector3.down * 3f + Vector3.back * 10f, 0.55f);
    }

    public static void zoomOut(float dist)
    {
        float height = Screen.height;
        float width = Screen.width;

        float deviceAspectRatio = height / width;
        float viewHeight = 7.5f * deviceAspectRatio;
        float size = viewHeight * 0.5f;

        // Zooms out to 1.2 times the distance if that exceeds the screen-fitted size, else returns
        // to the fitted size; dist 5 with size 4 gives 6.
        if (Mathf.Abs(dist * 1.2f) > size)
        {
            Camera.main.DOOrthoSize(Mathf.Abs(dist * 1.2f), 0.55f);
        }
        else
        {
            Camera.main.DOOrthoSize(Mathf.Abs(size), 0.55f);
        }
    }
}
