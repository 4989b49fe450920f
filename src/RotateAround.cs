/*
 * Spins this object around its center's position on the z axis at speed degrees a second while
 * enabled, clockwise for positive speed.
 */
using UnityEngine;
public class RotateAround : MonoBehaviour
{
    private bool canRotate;
    public float speed;
    public Transform center;
    public SpriteRenderer sprite;

    void Update()
    {
        if (canRotate)
        {
            transform.RotateAround(center.transform.position, new Vector3(0, 0, 1), -speed * Time.deltaTime);
        }
    }

    private void OnEnable()
    {
        canRotate = true;
    }

    private void OnDisable()
    {
        canRotate = false;
    }
}
