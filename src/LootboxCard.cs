/*
 * Drives one card in the lootbox reveal. Initialise hides the card and may remove its lock. Reveal
 * with content fills in the title, description and art, then starts a coroutine that scales the
 * card up, plays its particle effects and, when open, flips it 180 degrees on Y to show the front.
 * Reset plays the scale curve backwards while fading the front out. Every animation loop advances
 * by unscaled delta time, so it runs while the game is paused.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LootboxCard : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // Public / Protected members
    // ------------------------------------------------------------------------
    public Text Title;
    public Text Desc;
    public Image Logo;
    public CanvasGroup Front;
    public CanvasGroup Back;


    [Header("Visual")]
    public Image CardFront;
    public Sprite CardNormalSprite;
    public Sprite CardRareSprite;
    public GameObject Lock;

    public GameObject EyeRoot;
    public Image EyeVisual;

    [Header("Animation")]
    public AnimationCurve revealRotationCurve;
    public float revealRotationDuration;
    public AnimationCurve revealScaleCurve;
    public float revealScaleDuration;
    public float closeScaleDuration;
    public ParticleSystem[] fxs;

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void Initialise(int id)
    {
        // The card starts invisible, at zero scale with a transparent front, until a reveal
        // animates it.
        this.transform.localScale = Vector3.zero;
        this.Front.alpha = 0.0f;

        // Check if locked
        if (this.Lock != null)
        {
            // Cards at index 0 to 3 always lose their lock; higher indices lose it only with the
            // turbo loot purchase.
            if (PurchaseSaver.HasTurboLoot() || id < 4)
            {
                this.Lock.gameObject.SetActive(false);
            }
        }
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void Reveal(LootboxContent content, LootboxLevel box, bool open = true)
    {
        // The title is built from the loot type name; for example, type GOLD gives LOOTBOX_GOLD.
        this.Title.text = "LOOTBOX_" + content.Type.ToString();
        // The default description is the value the box gives this content; the skin and eye cases
        // below override it.
        this.Desc.text = box.GetValue(content).ToString();
        this.Logo.sprite = content.Visual;
        this.Logo.gameObject.SetActive(content.Type != Lootbox_lootType.EYE);

        this.EyeRoot.SetActive(content.Type == Lootbox_lootType.EYE);

        if (content.Type == Lootbox_lootType.SKIN)
        {
            // A skin uses a translation key of SKIN plus its value padded to three digits; for
            // example, value 7 gives SKIN007.
            this.Desc.text = TranslationBase.Instance.GetTranslationFor(string.Format("SKIN{0:D3}", box.GetValue(content)));
        }

        if (content.Type == Lootbox_lootType.EYE)
        {
            this.EyeVisual.sprite = content.Visual;
            // Eye cards show their sprite in EyeRoot instead of Logo and have no description.
            this.Desc.text = string.Empty;
        }

        this.CardFront.sprite = content.RareItem ? CardRareSprite : CardNormalSprite;
        this.Reveal(open);
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void Reveal(bool open = true)
    {
        // The coroutine runs on this component, so deactivating the card's GameObject stops it.
        this.StartCoroutine(RevealRoutine(open));
    }

    // ------------------------------------------------------------------------
    // Private methods
    // ------------------------------------------------------------------------
    private IEnumerator RevealRoutine(bool open)
    {
        // One wait object is reused on every frame of both loops.
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        this.Front.alpha = 0.0f;
        this.Back.alpha = 1.0f;

        Vector3 startScale = new Vector3(0, 0, 0);
        Vector3 endScale = new Vector3(1, 1, 1);

        Quaternion startRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        Quaternion endRotation = Quaternion.Euler(new Vector3(0, 180, 0));

        this.transform.localScale = startScale;
        this.transform.rotation = startRotation;

        // Scale up
        for (float f = 0.0f; f < 1.0f; f += Time.unscaledDeltaTime / revealScaleDuration)
        {
            // f climbs from 0 toward 1 by unscaled delta divided by the duration; for example, 0.5
            // s at 60 fps takes about 30 frames. LerpUnclamped lets curve values above 1 overshoot
            // for a bounce.
            float value = this.revealScaleCurve.Evaluate(f);
            this.transform.localScale = Vector3.LerpUnclamped(startScale, endScale, value);
            yield return wait;
        }
        // This snaps to the exact end scale because the loop stops at the last f below 1.
        this.transform.localScale = endScale;

        foreach (ParticleSystem fx in this.fxs)
        {
            // Play(false) starts only each listed system, not its child systems.
            fx.Play(false);
        }

        // With open false the card stays back-facing; LootboxUI passes false for cards beyond the
        // revealed count.
        if (!open)
        {
            yield break;
        }

        // Rotate
        bool turned = false;
        for (float f = 0.0f; f < 1.0f; f += Time.unscaledDeltaTime / revealRotationDuration)
        {
            float value = this.revealRotationCurve.Evaluate(f);
            this.transform.rotation = Quaternion.LerpUnclamped(startRotation, endRotation, value);

            // When the curve passes 0.5 the card is edge-on at 90 degrees, so swapping the alphas
            // here hides the change; turned makes the swap happen once.
            if (value > 0.5f && !turned)
            {
                turned = true;
                this.Front.alpha = 1.0f;
                this.Back.alpha = 0.0f;
            }

            yield return wait;
        }
        // Repeated after the loop in case the curve never passed 0.5.
        this.Front.alpha = 1.0f;
        this.Back.alpha = 0.0f;

        this.transform.rotation = endRotation;
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void Reset()
    {
        this.StartCoroutine(ResetCoroutine());
    }

    // ------------------------------------------------------------------------
    // Private methods
    // ------------------------------------------------------------------------
    private IEnumerator ResetCoroutine()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        Vector3 startScale = new Vector3(0, 0, 0);
        Vector3 endScale = new Vector3(1, 1, 1);

        // Scale down
        for (float f = 1.0f; f > 0.0f; f -= Time.unscaledDeltaTime / closeScaleDuration)
        {
            // f counts down from 1, so the reveal curve plays in reverse while the front alpha
            // drops in step with f.
            float value = this.revealScaleCurve.Evaluate(f);
            this.transform.localScale = Vector3.LerpUnclamped(startScale, endScale, value);
            this.Front.alpha = f;
            yield return wait;
        }
        // The card ends at zero scale, the state the next reveal starts from; RevealRoutine resets
        // the rotation and alphas itself.
        this.transform.localScale = startScale;
    }
}
