/*
 * Draws a line from this object to the player while canAttach is true and hides it otherwise;
 * GameManager clears canAttach at level start and sets it after death.
 */
using UnityEngine;

public class LogoLine : MonoBehaviour
{
    public LineRenderer lineRenderer;

    public bool canAttach = true;

    // Update is called once per frame
    void Update()
    {
        if (canAttach)
        {
            if (!lineRenderer.enabled) lineRenderer.enabled = true;
            lineRenderer.SetPosition(0, transform.position);
            lineRenderer.SetPosition(1, PlayerController.instance.transform.position);
        }
        else
        {
            if (lineRenderer.enabled) lineRenderer.enabled = false;
        }
    }
}
