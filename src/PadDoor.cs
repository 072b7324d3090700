/*
 * Animates a two-part door between configured closed and open local positions. Initialise snaps
 * both parts shut. OpenCoroutine and CloseCoroutine each play a sound, drive both parts along an
 * animation curve on unscaled time, then snap to the end pose. LerpUnclamped lets curve values
 * outside 0–1 overshoot, and closing ends with a shake.
 */
using System.Collections;
using UnityEngine;

public class PadDoor : MonoBehaviour
{
    [SerializeField]
    private Transform m_doorTop;
    [SerializeField]
    private Vector3 m_doorTopOpenPos;
    [SerializeField]
    private Vector3 m_doorTopClosePos;

    [SerializeField]
    private Transform m_doorBottom;
    [SerializeField]
    private Vector3 m_doorBottomOpenPos;
    [SerializeField]
    private Vector3 m_doorBottomClosePos;
    
    [SerializeField]
    private AnimationCurve m_openCurve;
    [SerializeField]
    private float m_openDuration;
    [SerializeField]
    private AnimationCurve m_closeCurve;
    [SerializeField]
    private float m_closeDuration;

    [SerializeField]
    private StackableShakeController m_stackableShakeController;

    public void Initialise()
    {
        m_doorTop.localPosition = m_doorTopClosePos;
        m_doorBottom.localPosition = m_doorBottomClosePos;
    }

    public IEnumerator OpenCoroutine()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Door_Open_01");

        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        // Progress follows real time: a 0.5 s duration reaches 1 after about 0.5 s whatever the
        // game time scale is.
        for (float f = 0.0f; f < 1.0f; f += Time.unscaledDeltaTime/m_openDuration)
        {
            float ev = m_openCurve.Evaluate(f);
            
            m_doorTop.localPosition = Vector3.LerpUnclamped(m_doorTopClosePos, m_doorTopOpenPos, ev);
            m_doorBottom.localPosition = Vector3.LerpUnclamped(m_doorBottomClosePos, m_doorBottomOpenPos, ev);
            
            yield return wait;
        }
        
        // The last frame ends with f below 1, so both parts are snapped exactly to the open pose.
        m_doorTop.localPosition = m_doorTopOpenPos;
        m_doorBottom.localPosition = m_doorBottomOpenPos;
    }

    public IEnumerator CloseCoroutine()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Door_Close_01");

        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        for (float f = 0.0f; f < 1.0f; f += Time.unscaledDeltaTime/m_closeDuration)
        {
            float ev = m_closeCurve.Evaluate(f);
            
            m_doorTop.localPosition = Vector3.LerpUnclamped(m_doorTopOpenPos, m_doorTopClosePos, ev);
            m_doorBottom.localPosition = Vector3.LerpUnclamped(m_doorBottomOpenPos, m_doorBottomClosePos, ev);
            
            yield return wait;
        }
        
        // The shake fires as the door reaches its closed pose.
        m_stackableShakeController.Shake();
        
        m_doorTop.localPosition = m_doorTopClosePos;
        m_doorBottom.localPosition = m_doorBottomClosePos;
    }
}
