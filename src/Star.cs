/*
 * A background star that, while Running, falls at VerticalSpeed and wraps back to the top of the
 * main camera's view once it leaves the bottom. Start picks a speed between 1 and 2 and stores the
 * local position that ResetPosition restores; Initialise sets both.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    private SpriteRenderer m_Renderer;
    public float VerticalSpeed;
    public bool Running;
    private Vector3 m_localPosition;
    // Use this for initialization
    void Start()
    {
        VerticalSpeed = Random.value + 1f;
        m_localPosition = transform.localPosition;
        m_Renderer = GetComponentInChildren<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Running)
        {
            // Frame time is multiplied by 100, so a speed of 1.5 moves 150 world units per second.
            this.transform.position -= new Vector3(0, this.VerticalSpeed * Time.deltaTime * 100, 0);
            // Wraps only after the sprite's top edge has dropped below the bottom of the viewport.
            if (Camera.main.WorldToViewportPoint(m_Renderer.bounds.max).y < 0)
            {
                var pos = this.transform.position;
                // Centering the sprite half its height below the top of the view, plus 1, puts its
                // top edge one unit above the view.
                pos.y = Camera.main.ViewportToWorldPoint(Vector3.one).y - m_Renderer.bounds.size.y / 2 + 1;
                this.transform.position = pos;
            }
        }

        // Scale is reapplied every frame, overriding any other change to it.
        this.transform.localScale = new Vector3(0.2f, 4f,0);
    }

    public void ResetPosition()
    {
        this.transform.localPosition = m_localPosition;
    }

    public void Initialise(Vector3 initial)
    {
        this.transform.localPosition = initial;
        this.m_localPosition = initial;
    }
}
