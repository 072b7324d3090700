/*
 * Plays a one-shot reward animation: a visual spins and bumps in over a darkening fader, then
 * shrinks and slides right while the fader clears. Initialise hides the fader, zeroes the visual's
 * scale and records its starting local position. PlayAnimation is a coroutine the caller must run,
 * and it initialises on demand if Awake has not run yet. Every wait uses realtime, so the sequence
 * plays even when time scale is 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GoldMultiplierFeedback : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // Members
    // ------------------------------------------------------------------------
    public Image Fader;
    public Image Visual;
    /// <summary>
    /// Captured once at initialisation; each playback restores it because the previous run left the
    /// visual 450 units to the right.
    /// </summary>
    private Vector3 m_initialPosition = Vector3.zero;
    private bool m_initialised;

    // ------------------------------------------------------------------------
    // Unity callbacks
    // ------------------------------------------------------------------------
    public void Awake()
    {
        Initialise();
    }

    // ------------------------------------------------------------------------
    // Private methods
    // ------------------------------------------------------------------------
    private void Initialise()
    {
        Fader.gameObject.SetActive(false);
        Fader.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        Visual.transform.localScale = Vector3.zero;
        this.m_initialPosition = Visual.transform.localPosition;
        this.m_initialised = true;
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public IEnumerator PlayAnimation()
    {
        // Awake runs only once the object is active, so this covers a playback started before
        // that.
        if (!this.m_initialised)
        {
            this.Initialise();
        }
        this.Visual.transform.localPosition = this.m_initialPosition;

        this.gameObject.SetActive(true);
        this.Fader.gameObject.SetActive(true);
        TweenScale.AddTween(this.Visual.gameObject, Vector3.zero, Vector3.one, 0.5f, TweenTools.GetBumpFrames());
        TweenRotation.AddTween(this.Visual.gameObject, Vector3.zero, new Vector3(0.0f, 0.0f, -720.0f), 0.5f);

        // The fader goes from alpha 0 to 0.5 over 0.5 s while the visual bumps in and rotates -720
        // degrees, two full turns.
        TweenAlpha.AddTween(this.Fader.gameObject, 0.0f, 0.5f, 0.5f);
        // One realtime second covers the 0.5 s intro plus 0.5 s on screen.
        yield return new WaitForSecondsRealtime(1.0f);

        TweenAlpha.AddTween(this.Fader.gameObject, 0.5f, 0.0f, 0.2f);
        TweenScale.AddTween(this.Visual.gameObject, Vector3.one, Vector3.one * 0.2f, 0.5f);

        // Slides 450 units right from the restored start position while it shrinks to 0.2 scale.
        TweenPosition.AddTween(this.Visual.gameObject, this.Visual.transform.localPosition, this.Visual.transform.localPosition + new Vector3(450.0f, 0.0f, 0.0f), 0.5f);
        yield return new WaitForSecondsRealtime(0.2f);

        // Only the fader is deactivated, after its 0.2 s fade-out; this object and the visual stay
        // active.
        this.Fader.gameObject.SetActive(false);
    }

}
