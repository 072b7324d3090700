/*
 * Shows a full-screen background sprite for hyperjump, bonus and boss jumps. Awake caches the
 * camera and disables the object. Each Start method positions the sprite, reactivates the object
 * and fades it in with that jump's alpha material, then swaps to the opaque one. Each Stop method
 * fades the sprite out and deactivates the object. While active, Update writes the camera position
 * and m_shaderFactor to the global _CameraPosition vector and rescales the sprite to cover the
 * camera's view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HyperjumpRoot : MonoBehaviour
{
    public SpriteRenderer BG_Front;

    [SerializeField]
    float m_margin;

    [SerializeField]
    Material m_hyperJumpMaterialAlpha;
    [SerializeField]
    Material m_hyperJumpMaterialOpaque;
    [SerializeField]
    Sprite m_hyperJumpSprite;

    [SerializeField]
    Material m_bonusJumpMaterialAlpha;
    [SerializeField]
    Material m_bonusJumpMaterialOpaque;
    [SerializeField]
    Sprite m_bonusJumpSprite;

    [SerializeField]
    Material m_bossJumpMaterialAlpha;
    [SerializeField]
    Material m_bossJumpMaterialOpaque;


    /// <summary>
    /// World width of the current sprite. FadeInCoroutine sets it before its first yield, so it is
    /// ready by the first Update after a Start call.
    /// </summary>
    float m_spriteSize;

    Transform m_spriteTransform;

    Camera m_camera;
    Transform m_cameraTransform;

    int m_CameraPositionID;
    /// <summary>
    /// Sent as the w component of _CameraPosition. FadeInCoroutine resets it to 0 at each jump
    /// start, and ApplyShaderFactor tweens it.
    /// </summary>
    float m_shaderFactor;

    public void Awake()
    {
        BG_Front.transform.localPosition = new Vector3(0, 0, 3);
        gameObject.SetActive(false);
        m_spriteTransform = BG_Front.transform;

        m_camera = FindObjectOfType<CameraRoot>().mainCamera;
        m_cameraTransform = m_camera.transform;

        m_CameraPositionID = Shader.PropertyToID("_CameraPosition");
    }

    #region Edit
    public void StartHyperJump()
    {
        BG_Front.transform.localPosition = new Vector3(0, 0, 3);
        gameObject.SetActive(true);
        StartCoroutine(FadeInCoroutine(m_hyperJumpMaterialAlpha, m_hyperJumpMaterialOpaque, m_hyperJumpSprite));
    }

    public void StartBonusJump()
    {
        BG_Front.transform.localPosition = new Vector3(0, 0, 1);
        gameObject.SetActive(true);
        StartCoroutine(FadeInCoroutine(m_bonusJumpMaterialAlpha, m_bonusJumpMaterialOpaque, m_bonusJumpSprite));
    }

    public void StartBossJump()
    {
        BG_Front.transform.localPosition = new Vector3(0, 0, 3);
        gameObject.SetActive(true);
        StartCoroutine(FadeInCoroutine(m_bossJumpMaterialAlpha, m_bossJumpMaterialOpaque, m_bonusJumpSprite));
    }

    public void StopHyperJump()
    {
        StartCoroutine(FadeOutCoroutine(m_hyperJumpMaterialAlpha, m_hyperJumpMaterialOpaque));
    }

    public void StopBonusJump()
    {
        StartCoroutine(FadeOutCoroutine(m_bonusJumpMaterialAlpha, m_bonusJumpMaterialOpaque));
    }

    public void StopBossJump()
    {
        StartCoroutine(FadeOutCoroutine(m_bossJumpMaterialAlpha, m_bossJumpMaterialOpaque, 2));
    }

    Coroutine m_applyShaderFactorCoroutine;

    /// <summary>
    /// Only one tween runs at a time. A new call stops the old one and continues from the value it
    /// had reached.
    /// </summary>
    public void ApplyShaderFactor(float target, float duration)
    {
        if (m_applyShaderFactorCoroutine != null)
            StopCoroutine(m_applyShaderFactorCoroutine);

        m_applyShaderFactorCoroutine = StartCoroutine(ApplyShaderFactorCoroutine(target, duration));
    }
    #endregion

    void Update()
    {
        Vector3 cameraPos = m_cameraTransform.position;

        Shader.SetGlobalVector(m_CameraPositionID, new Vector4(cameraPos.x, cameraPos.y, cameraPos.z, m_shaderFactor));

        // Example: orthographicSize 5 on a 16:9 screen gives a view of 10 by about 17.8 units. A
        // 1024-pixel sprite at 100 pixels per unit (10.24 units) then scales to about 1.74 by
        // 0.98, plus m_margin.
        float size = m_camera.orthographicSize * 2;
        float width = size * ((float)Screen.width / Screen.height);

        m_spriteTransform.localScale = new Vector3(width, size, 1) / m_spriteSize + new Vector3(m_margin, m_margin, 0);
    }

    /// <summary>
    /// Runs in scaled time, so it stalls while the time scale is 0. The fades use unscaled time
    /// instead.
    /// </summary>
    IEnumerator ApplyShaderFactorCoroutine(float target, float duration)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        float startValue = m_shaderFactor;

        float f = 0;
        while (f < 1)
        {
            m_shaderFactor = Mathf.Lerp(startValue, target, f);

            yield return wait;
            f += Time.deltaTime / duration;
        }

        m_shaderFactor = target;
        m_applyShaderFactorCoroutine = null;
    }

    /// <summary>
    /// Fades alpha from 0 to 1 over 0.25 unscaled seconds on the alpha material. The opaque
    /// material is set only once the sprite is fully visible.
    /// </summary>
    IEnumerator FadeInCoroutine(Material alpha, Material opaque, Sprite sprite)
    {
        m_spriteSize = sprite.texture.width / sprite.pixelsPerUnit;

        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        BG_Front.sprite = sprite;

        BG_Front.material = alpha;

        m_shaderFactor = 0;

        Color startColor = new Color(BG_Front.color.r, BG_Front.color.g, BG_Front.color.b, 0);
        Color endColor = new Color(BG_Front.color.r, BG_Front.color.g, BG_Front.color.b, 1);

        float f = 0;
        while (f < 1)
        {
            BG_Front.color = Color.Lerp(startColor, endColor, f);

            yield return wait;
            f += Time.unscaledDeltaTime / 0.25f;
        }

        BG_Front.color = endColor;

        BG_Front.material = opaque;
    }

    /// <summary>
    /// Switches back to the alpha material so the fade can show. At the end it deactivates the
    /// object, which also stops Update and any coroutine still running on it. StopBossJump passes 2
    /// seconds; the others use 0.25.
    /// </summary>
    IEnumerator FadeOutCoroutine(Material alpha, Material opaque, float duration = 0.25f)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        BG_Front.material = alpha;

        Color startColor = new Color(BG_Front.color.r, BG_Front.color.g, BG_Front.color.b, 1);
        Color endColor = new Color(BG_Front.color.r, BG_Front.color.g, BG_Front.color.b, 0);

        float f = 0;
        while (f < 1)
        {
            BG_Front.color = Color.Lerp(startColor, endColor, f);

            yield return wait;
            f += Time.unscaledDeltaTime / duration;
        }

        BG_Front.color = endColor;

        gameObject.SetActive(false);
    }
}
