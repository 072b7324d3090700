/*
 * Places an on-screen marker Distance units from the origin towards the target, clamps it
 * ScreenMargin inside the viewport edges, and turns it to face the target.
 */
using UnityEngine;

public class ReactorUIPastille : MonoBehaviour
{
    public float Distance = 3f;
    public float ScreenMargin = 0.05f;

    // Placed beside the origin, pointing to the target, kept inside the screen.
    public void SetTarget(Transform target, Transform origin, Camera camera)
    {
        gameObject.SetActive(true);

        Vector3 direction = (target.position - origin.position).normalized;
        Vector3 viewport = camera.WorldToViewportPoint(origin.position + direction * Distance);
        // With 0.05 the marker stays between 5% and 95% of the screen on each axis.
        viewport.x = Mathf.Clamp(viewport.x, ScreenMargin, 1 - ScreenMargin);
        viewport.y = Mathf.Clamp(viewport.y, ScreenMargin, 1 - ScreenMargin);

        Vector3 position = camera.ViewportToWorldPoint(viewport);
        // Keeps the marker at the origin's depth, whatever depth the conversion produced.
        position.z = origin.position.z;
        transform.position = position;
        transform.up = direction;
    }
}
