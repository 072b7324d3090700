/*
 * Transition effect for a reactor segment. Each play call activates the object, moves it to the
 * segment's origin minus half the segment height, sizes it to the segment and fires the In or Out
 * animator trigger. The object is deactivated 1.3 seconds later.
 */
using System.Collections;
using UnityEngine;

public class ReactorUIFX : MonoBehaviour
{
    public Animator Animator;

    public RectTransform RectTrans;

    public void Activate(bool b)
    {
        gameObject.SetActive(b);
    }

    public void PlayOutFx(Vector3 origin, Vector2 maxSize)
    {   
        Activate(true);
        transform.localPosition = origin - new Vector3(0, maxSize.y/2, 0);
        RectTrans.sizeDelta = new Vector2(maxSize.x, maxSize.y);
        Animator.SetTrigger("Out");
        StartCoroutine(DisableFxRoot());
    }

    IEnumerator DisableFxRoot()
    {
        // This wait uses scaled time, and each play call starts its own timer, so the earliest
        // pending timer deactivates the object.
        yield return new WaitForSeconds(1.3f);
        Activate(false);
    }

    public void PlayInFX(Vector3 origin, Vector2 maxSize)
    {
        Activate(true);
        transform.localPosition = origin - new Vector3(0, maxSize.y / 2, 0);
        RectTrans.sizeDelta = new Vector2(maxSize.x, maxSize.y);
        Animator.SetTrigger("In");
        StartCoroutine(DisableFxRoot());
    }
}
