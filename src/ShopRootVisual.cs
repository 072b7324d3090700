/*
 * Animates two rectangles, sized as mouth halves, that open to full height and close again,
 * calling OnCloseAction in between. All tweens run in unscaled time and only set a height, with x
 * fixed at 0. OnCloseAction must be assigned before PlayMouthAnimation runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShopRootVisual : MonoBehaviour
{
    public RectTransform MoothUp;
    public RectTransform MoothDown;
    public Action OnCloseAction;
    public  float AnimMouthDuration = 0.15f;
    public float UpHeight = 880;
    public float DownHeight = 950;

    public void Awake()
    {
        // Both halves start collapsed to a height of 50, from whatever size they had in the scene.
        TweenRectSize.AddTween(MoothDown.gameObject, MoothDown.sizeDelta, new Vector2(0, 50), AnimMouthDuration).UnscaledTime = true;
        TweenRectSize.AddTween(MoothUp.gameObject, MoothUp.sizeDelta, new Vector2(0, 50), AnimMouthDuration).UnscaledTime = true;
    }

    public void PlayMouthAnimation()
    {

        TweenRectSize.AddTween(MoothDown.gameObject, MoothDown.sizeDelta, new Vector2(0, DownHeight), AnimMouthDuration).UnscaledTime = true;
        TweenRectSize.AddTween(MoothUp.gameObject, MoothUp.sizeDelta, new Vector2(0, UpHeight), AnimMouthDuration).UnscaledTime = true;

        StartCoroutine(PLayMouthRoutine());
    }


    private IEnumerator PLayMouthRoutine()
    {
        // The callback runs once the opening tween has had its full duration. The halves collapse
        // back 0.05 seconds later.
        yield return new WaitForSecondsRealtime(AnimMouthDuration);
        OnCloseAction();
        yield return new WaitForSecondsRealtime(0.05f);
        TweenRectSize.AddTween(MoothDown.gameObject, MoothDown.sizeDelta, new Vector2(0, 50), AnimMouthDuration).UnscaledTime = true;
        TweenRectSize.AddTween(MoothUp.gameObject, MoothUp.sizeDelta, new Vector2(0, 50), AnimMouthDuration).UnscaledTime = true;
    }
}
