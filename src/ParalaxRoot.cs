using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

//This class changes the position of a SpriteRenderer acording to the position of the camera
//This class adds an illusions of depth of field to the background 
public class ParalaxRoot : MonoBehaviour {

	[Range(-1,1)]
	public float ParalaxFactor;
	public bool ParalaxXFix;
	public bool IsPermanent;
	public bool IsYPermanent;
	public bool LinkedItems;

	public bool DefaultEnable;

	List<SpriteRenderer> m_renderers;
    private List<Vector3> m_rendererPosition;
	
	CameraRoot m_cameraRoot;
	Vector3 m_initialCamPosition;
	Vector3 m_initialPosition;

    public void SetCameraPosition(Vector3 camPosition)
    {
        m_initialCamPosition = camPosition;
    }

    public void Awake()
	{
		enabled = DefaultEnable;

		m_cameraRoot = GameObject.FindGameObjectWithTag("CameraRoot").GetComponent<CameraRoot>();
		m_initialCamPosition = m_cameraRoot.transform.position;
		m_initialPosition = transform.position;
		m_renderers = GetComponentsInChildren<SpriteRenderer>().ToList();
	    m_rendererPosition = new List<Vector3>();
        // Sorting by world X makes list order match left-to-right order, so index i-1 is the left
        // neighbour and i+1 the right one. Sibling order and the saved local positions follow this
        // order.
        m_renderers.Sort((t1, t2) => t1.transform.position.x.CompareTo(t2.transform.position.x));
        for (int i = 0; i < m_renderers.Count; i++)
        {
            m_rendererPosition.Add(m_renderers[i].transform.localPosition);
            m_renderers[i].transform.SetSiblingIndex(i);
        }
		//If the renderers are linked we will instanciate their position in one line
		if(LinkedItems)
		{
			// Butts each renderer against the previous one: center X = previous right edge + own
			// half width. If the previous max.x is 4 and this sprite is 2 wide, its center goes to
			// 5.
			for(int i = 0;i<m_renderers.Count-1;i++)
			{
				SpriteRenderer nextRenderer = m_renderers[i+1];
				Vector3 tempPosition = m_renderers[i+1].transform.position;
				tempPosition = nextRenderer.transform.position;
				tempPosition.x = m_renderers[i].bounds.max.x+nextRenderer.bounds.extents.x;
				nextRenderer.transform.position = tempPosition;
			}
		}
	}

	public void OnEnable()
	{
		if(m_cameraRoot == null)
		{
			m_cameraRoot = GameObject.FindGameObjectWithTag("CameraRoot").GetComponent<CameraRoot>();
		}
		// Re-enabling resets both reference positions, so camera movement while disabled causes no
		// jump.
		m_initialCamPosition = m_cameraRoot.transform.position;
		m_initialPosition = transform.position;
	}

	public void Update()
	{
		if(m_cameraRoot == null)
		{
			m_cameraRoot = GameObject.FindGameObjectWithTag("CameraRoot").GetComponent<CameraRoot>();
		}
		// Viewport margin: a renderer must be 10% of the view beyond an edge before it is moved,
		// so it never moves while visible.
		float offset = 0.1f;
		// Offset = camera displacement times ParalaxFactor. A factor of 0 keeps the layer fixed in
		// the world; with 0.5, a camera move of 10 moves the layer 5.
		Vector3 delta = m_initialPosition + (m_cameraRoot.transform.position - m_initialCamPosition)*ParalaxFactor;

		//X position don't follow the camera
		if(ParalaxXFix)
		{
			delta.x = m_cameraRoot.transform.position.x;
		}

		transform.position = delta;
		if(!IsPermanent)
		{
			return;
		}


		//The renderers are sorted in a list acordinf to their X position
		//we have 3 cases:
		//	The renderer is too far on the right, we just place it at the very left of the camera
		//  The renderer is too far on the left, we just place it at the very right of the camera
		//	The renderer isn't too far, we conserve its position
		for(int i = 0; i<m_renderers.Count;i++)
		{
			SpriteRenderer screen = m_renderers[i];
			// The right edge is past the left side of the view, so the renderer is moved to the
			// right side.
			if(m_cameraRoot.mainCamera.WorldToViewportPoint(screen.bounds.max).x < -offset)
			{

				Vector3 halfScreen = m_renderers[i].transform.position;
				if(!LinkedItems)
				{
					// Center = right view edge + half width, so the left edge touches the view
					// edge.
					halfScreen.x = m_cameraRoot.mainCamera.ViewportToWorldPoint(Vector3.one).x + screen.bounds.extents.x;
				}
				else
				{
					// Adding Count keeps the index non-negative: for i = 0 this wraps to the last,
					// rightmost renderer.
					int idFormLeftRenderer = (i-1+m_renderers.Count)%m_renderers.Count;

					halfScreen = screen.transform.position;
					halfScreen.x = m_renderers[idFormLeftRenderer].bounds.max.x + screen.bounds.extents.x;
				}
				screen.transform.position = halfScreen;
			}
			// This uses the bounds after any move above in the same frame.
			if(m_cameraRoot.mainCamera.WorldToViewportPoint(screen.bounds.min).x > 1+offset)
			{
				Vector3 halfScreen = m_renderers[i].transform.position;
				
				if(!LinkedItems)
				{
					halfScreen.x = m_cameraRoot.mainCamera.ViewportToWorldPoint(Vector3.zero).x - screen.bounds.extents.x;
				}
                else
				{
					// For the last renderer this wraps to index 0, the leftmost.
					int idFormRightRenderer = (i+1)%m_renderers.Count;

					halfScreen = screen.transform.position;
					halfScreen.x = m_renderers[idFormRightRenderer].bounds.min.x - screen.bounds.extents.x;
				}
				screen.transform.position = halfScreen;
			}

			if(!IsYPermanent)
			{
				continue;
			}

			//Same on Y
			if(m_cameraRoot.mainCamera.WorldToViewportPoint(screen.bounds.max).y < -offset)
			{
				Vector3 top = m_renderers[i].transform.position;
				top.y = m_cameraRoot.mainCamera.ViewportToWorldPoint(Vector3.one).y + screen.bounds.extents.y;
				screen.transform.position = top;
			}
			if(m_cameraRoot.mainCamera.WorldToViewportPoint(screen.bounds.min).y > 1+offset)
			{
				Vector3 bot = m_renderers[i].transform.position;

				bot.y = m_cameraRoot.mainCamera.ViewportToWorldPoint(Vector3.zero).y - screen.bounds.extents.y;
				screen.transform.position = bot;
			}
		}
	}
}
