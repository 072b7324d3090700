/*
 * A target that either vanishes at once or shrinks to nothing over CloseDuration before
 * deactivating; OnEnable restores full scale, so a reactivated copy starts whole.
 */
using System.Collections;
using UnityEngine;

public class ReactorTarget : MonoBehaviour
{
    public float CloseDuration = 0.2f;

    private void OnEnable()
    {
        transform.localScale = Vector3.one;
    }

    public void Close(bool immediate)
    {
        if (immediate)
        {
            gameObject.SetActive(false);
            return;
        }

        StartCoroutine(CloseRoutine());
    }

    // Shrinks away, then goes back to the pool.
    private IEnumerator CloseRoutine()
    {
        // The step depends on frame time: at 60 fps and 0.2 s, about twelve frames.
        for (float lerp = 0; lerp < 1; lerp += Time.deltaTime / CloseDuration)
        {
            transform.localScale = Vector3.one * (1 - lerp);
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
