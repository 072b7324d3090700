/*
 * Raises and lowers the reactor top together with its laser. Laser points 1 and 2 follow the top
 * while keeping the offset between them that Initialise reads from the line. OpenCoroutine lifts
 * the top to a given height. CloseCoroutine drops it by the given percent, then plays effects and
 * a shake. Unlike the door, progress uses scaled Time.deltaTime, and Initialise must run first
 * because it allocates laserPositions.
 */
using System.Collections;
using UnityEngine;

public class PadHyperJumpReactor : MonoBehaviour
{
    [SerializeField]
    private Transform topTransform;
    [SerializeField]
    private LineRenderer laser;
    [SerializeField]
    private AnimationCurve openCurve;
    [SerializeField]
    private float openDuration;
    [SerializeField]
    private AnimationCurve closeCurve;
    [SerializeField]
    private float closeDuration;

    [SerializeField]
    private StackableShakeController stackableShakeController;

    [SerializeField]
    private ParticleSystem[] m_electricityFX;

    [SerializeField]
    private ParticleSystem[] m_perfectFX;
    
    private Vector3 middlePointOffset;
    private Vector3[] laserPositions;
    private Vector3 topPosition;
    private Vector3 downPosition;

    public void Initialise()
    {
        laserPositions = new Vector3[laser.positionCount];
        laser.GetPositions(laserPositions);
        // Needs a line with at least three points; this offset is preserved on every later move.
        middlePointOffset = laserPositions[2] - laserPositions[1];

        // The resting pose is the local origin, with the laser's end points moved down to it.
        downPosition = new Vector3(0, 0, 0);
        topTransform.localPosition = downPosition;
        laserPositions[2] = downPosition;
        laserPositions[1] = downPosition - middlePointOffset;
        laser.SetPositions(laserPositions);
    }
    
    public IEnumerator OpenCoroutine(float height)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_HyperJump_Machine_Reveal_01");

        topPosition = new Vector3(0, height, 0);
        
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        // Progress follows the game time scale, so a slowed or frozen scale slows or halts the
        // rise.
        for (float f = 0.0f; f < 1.0f; f += Time.deltaTime/openDuration)
        {
            float ev = openCurve.Evaluate(f);
            
            Vector3 p = Vector3.LerpUnclamped(downPosition, topPosition, ev);
            topTransform.localPosition = p;
            laserPositions[2] = p;
            laserPositions[1] = p - middlePointOffset; 
            laser.SetPositions(laserPositions);
            
            yield return wait;
        }
        
        topTransform.localPosition = topPosition;
        laserPositions[2] = topPosition;
        laserPositions[1] = topPosition - middlePointOffset;
        laser.SetPositions(laserPositions);
    }

    public IEnumerator CloseCoroutine(float percent, bool perfect)
    {
        if (perfect)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_HyperJump_Machine_Perfect_01");
        }
        else
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_HyperJump_Machine_Foireux_01");
        }

        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        Vector3 endPosition = topPosition;
        // Keeps the share of the height not taken by percent: with a height of 4 and a percent of
        // 0.25, the end y is 3; a percent of 1 lands on 0.
        endPosition.y *= 1.0f - percent;
        
        for (float f = 0.0f; f < 1.0f; f += Time.deltaTime/closeDuration)
        {
            float ev = closeCurve.Evaluate(f);
            
            Vector3 p = Vector3.LerpUnclamped(topPosition, endPosition, ev);
            topTransform.localPosition = p;
            laserPositions[2] = p;
            laserPositions[1] = p - middlePointOffset;
            laser.SetPositions(laserPositions);
            
            yield return wait;
        }
        // The effects and shake play only after the drop has finished.
        FXsUtilities.Play(m_electricityFX);
        if (perfect)
        {
            FXsUtilities.Play(m_perfectFX);
        }
        stackableShakeController.Shake();
        
        topTransform.localPosition = endPosition;
        laserPositions[2] = endPosition;
        laserPositions[1] = endPosition - middlePointOffset;
        laser.SetPositions(laserPositions);
    }
}
