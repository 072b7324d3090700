/*
 * Snaps a horizontal ScrollRect so that one child of Content sits centred at a time. OnDown and
 * OnRelease come from pointer events. A press that moves less than 1 pixel horizontally snaps at
 * once to the nearest item. A drag keeps inertia on until Update sees Content move less than 0.1
 * in a frame and calls StopScroll, which picks an item and steps one further for quick flicks.
 * Each path ends in SetStep, which moves Content and reports the item through OnSelectionChange.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Linq;

public class SteppedScrollPanel : MonoBehaviour{

	public GameObject Content;
	public Transform Center;
	public Action<GameObject> OnSelectionChange;

	private float m_pressedTime;
	private Vector3 m_pressedPosition;
	private List<Transform> m_items;
	/// <summary>
	/// Index into m_items; SetStep stores id plus one, so callers pass m_curentID-1.
	/// </summary>
	private int m_curentID = 1;
	private ScrollRect m_scrollRect;
	float m_lastX;
	bool m_pressed;
	bool m_stoped;

	public void Awake()
	{
		m_items = new List<Transform>();
		for(int i = 0;i<Content.transform.childCount;i++)
		{
			m_items.Add(Content.transform.GetChild(i));
		}
		m_scrollRect = GetComponent<ScrollRect>();
		m_stoped = true;
	}

	public void OnDown()
	{
		m_pressedPosition = Input.mousePosition;
		m_pressedTime = Time.realtimeSinceStartup;
		m_scrollRect.inertia = true;
		m_pressed = true;
	}

	public void OnRelease()
	{
		float newX = Content.transform.position.x;
		float delta = newX - m_lastX;
		m_curentID = GetNearestId(delta, true);
		m_pressed = false;
		m_stoped = Mathf.Abs((Input.mousePosition-m_pressedPosition).x)<1;

		if(m_stoped)
		{
			m_scrollRect.inertia = false;
			SetStep(m_curentID-1);
		}
		// The huge value makes the next Update see a large jump, so it cannot stop the scroll on
		// the first frame after release.
		m_lastX = int.MaxValue;
	}

	public void Update()
	{
		float newX = Content.transform.position.x;
		if(!m_pressed && !m_stoped &&Mathf.Abs(newX - m_lastX)<0.1f)
		{
			StopScroll();
		}
		m_lastX = newX;

	}

	public void StopScroll()
	{
		m_stoped = true;
		m_scrollRect.inertia = false;
		float newX = Content.transform.position.x;
		float delta = newX - m_lastX;
		int ID = GetNearestId(delta, false);
		// A release within 0.2 s of the press that lands on the same item counts as a flick: the
		// index moves one step against the finger's x movement. With 5 items at ID 2, a swipe left
		// gives 2-(-1)=3, clamped to 1..4.
		if(m_curentID == ID && Time.realtimeSinceStartup - m_pressedTime < 0.2f)
		{
			ID = Mathf.Clamp(ID-(int)Mathf.Sign((Input.mousePosition-m_pressedPosition).x),1,m_items.Count-1);
		}
		
		m_curentID = Mathf.Clamp(ID,0,m_items.Count-2);
		SetStep(m_curentID-1);
	}

	/// <summary>
	/// Finds the item closest to Center among indexes 1..Count-2. Unless skipDirection is set or
	/// the move is under 1 unit, an item counts only when its neighbour at i minus the sign of
	/// direction lies on the side of Center opposite to direction. When no item counts, the result
	/// is -1 for a positive direction and Count otherwise.
	/// </summary>
	private int GetNearestId(float direction,bool skipDirection = false)
	{
		//We set the min to it's default value 
		int closestId = (direction > 0) ? -1 : m_items.Count;
		float min = float.MaxValue;
		//If the delta is very low
		if(Mathf.Abs(direction) < 1)
		{
			skipDirection = true;
		}

		for(int i = 1 ;i<m_items.Count-1;i++)
		{
			float distance = (m_items[i].position - Center.transform.position).magnitude;
			bool isRempart = ((m_items[i-(int)Mathf.Sign(direction)].position - Center.transform.position).x)*direction < 0;

			if(distance < min)
			{
				//too far at the sand of the direction 
				if(isRempart || skipDirection)
				{
					closestId = i;
					min = distance;
				}
			}
		}

		return closestId;
	}

	public void ToLeft()
	{
		m_curentID = Mathf.Clamp(m_curentID-1,1,m_items.Count-2);
		SetStep(m_curentID-1);
	}

	public void ToRight()
	{
		m_curentID = Mathf.Clamp(m_curentID+1,1,m_items.Count-2);
		SetStep(m_curentID-1);
	}

	public void SetStep(int id, bool forced = false)
	{
		// Capping at Count-3 before adding one keeps the index at most Count-2. For example, 6
		// items with id 9 give index 4.
		m_curentID = Mathf.Min(m_items.Count-3, id);
		m_curentID ++;
		Vector3 tpPosition = Content.transform.localPosition;

		//Calcul nouvelle position
		tpPosition.x = -m_items[m_curentID].transform.localPosition.x;
		// Removing the old tween first leaves only the new target animating.
		Destroy(Content.GetComponent<TweenPosition>());

		if(forced)
		{
			Content.transform.localPosition = tpPosition;
			m_scrollRect.inertia = false;
			m_stoped = true;
			m_pressed = false;
		}
		else
		{
			TweenPosition.AddTween(Content, Content.transform.localPosition, tpPosition, 0.2f).UnscaledTime = true;
		}
		
		// OnSelectionChange is called without a null check, so it must be assigned before any step
		// is set.
		OnSelectionChange(m_items[m_curentID].gameObject);
	}
}
