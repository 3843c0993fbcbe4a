/*
 * A horizontal paged list on a tk2d scrollable area that snaps to the nearest item when a swipe
 * ends. Update averages recent swipe velocities. After a user drag, once that average drops below
 * kMinVelocity, it snaps through SnapToClosestItem, ScrollToItem and an eased coroutine, then
 * sends a selected event. The next fast movement sends a deselected event. Each event goes to both
 * the item's dispatcher and this component's own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cydalor.Core;
using Cydalor.Core.Event;
using UnityEngine;

public class PagedScrollArea : CoreBehaviour
{
	public List<tk2dUILayout>		Items = new List<tk2dUILayout>();
	public tk2dUIScrollableArea		ScrollArea { get { return scrollArea; } }

	/// <summary>
	/// The threshold for both the averaged snap test and the instantaneous deselect test.
	/// </summary>
	static float					kMinVelocity = 0.15f;
	/// <summary>
	/// Seconds of snap animation for each unit of distance to the closest item.
	/// </summary>
	static float					kScrollSnapSpeed = 0.1f;

	tk2dUIScrollableArea			scrollArea;
	int								selectedIndex;
	/// <summary>
	/// This starts true, so the first movement deselects item 0.
	/// </summary>
	bool							atRest = true;
	/// <summary>
	/// Set only while the background is pressed, so the area snaps after a user drag and not on its
	/// own.
	/// </summary>
	bool							canSnap;
	Queue<float>					swipeVelocities;

	protected override void Awake()
	{
		base.Awake();
		swipeVelocities = new Queue<float>();
		scrollArea = GetComponentInChildren<tk2dUIScrollableArea>();
	}

	protected override void Update()
	{
		if(scrollArea.IsBackgroundButtonDown)
		{
			canSnap = true;
			// Stops any running snap, so the ease does not fight the drag.
			StopAllCoroutines();
		}

		//Compute the average of the values in the queue
		swipeVelocities.Enqueue(scrollArea.SwipeCurrVelocity);

		float maxQueueLength = 5;
		// A five-frame moving average: velocities of 0.3, 0.2, 0.1, 0.05 and 0 give 0.13, which is
		// below 0.15, so a snap can start.
		while(swipeVelocities.Count > maxQueueLength)
			swipeVelocities.Dequeue();

		float avg = 0;
		foreach(var velocity in swipeVelocities)
			avg += velocity;

		avg /= swipeVelocities.Count;

		if(Mathf.Abs(avg) < kMinVelocity && !scrollArea.IsBackgroundButtonDown && canSnap)
		{
			canSnap = false;
			atRest = true;
			SnapToClosestItem();

			// SnapToClosestItem has already set selectedIndex, so this is the item that was
			// snapped to.
			var item = Items[selectedIndex];
			var coreBehavior = item.GetComponent<CoreBehaviour>();
			coreBehavior.GetEventDispatcher().DispatchEvent<ScrollPageSelectedItemEvent>(new ScrollPageSelectedItemEvent() { item = coreBehavior.gameObject });
			GetEventDispatcher().DispatchEvent<ScrollPageSelectedItemEvent>(new ScrollPageSelectedItemEvent() { item = coreBehavior.gameObject });
		}

		// Sends deselect once per rest period, on the first frame the area moves faster than a
		// snap allows, so a slow drift after the snap does not undo its select.
		if(atRest && Mathf.Abs(scrollArea.SwipeCurrVelocity) > kMinVelocity)
		{
			atRest = false;
			var item = Items[selectedIndex];
			var coreBehavior = item.GetComponent<CoreBehaviour>();
			coreBehavior.GetEventDispatcher().DispatchEvent<ScrollPageDeselectedItemEvent>(new ScrollPageDeselectedItemEvent() { item = coreBehavior.gameObject });
			GetEventDispatcher().DispatchEvent<ScrollPageDeselectedItemEvent>(new ScrollPageDeselectedItemEvent() { item = coreBehavior.gameObject });
		}
	}
	
	public void SnapToClosestItem()
	{
		int index = -1;
		float smallestDistance = float.PositiveInfinity;
		int closest = selectedIndex;

		foreach(var item in Items)
		{
			index++;
			// Only x counts. On a tie the earlier item is kept, because the comparison is strict.
			Vector3 itemPosition = new Vector3(item.transform.position.x, 0);
			Vector3 areaPosition = new Vector3(scrollArea.transform.position.x, 0);
			
			float dist = Vector3.Distance(itemPosition, areaPosition);
			if(dist < smallestDistance)
			{
				closest = index;
				smallestDistance = dist;
			}
		}

		// This value is a duration: an item 3 units away snaps in 0.3 seconds.
		ScrollToItem(closest, kScrollSnapSpeed * smallestDistance);
	}
	
	public void ScrollToItem(int index, float speed)
	{
		index = Mathf.Clamp(index, 0, Items.Count - 1);
		selectedIndex = index;
		// With 5 items, index 2 maps to 0.5; a single item maps to 0.
		float percent = Items.Count > 1 ? (float)index/(Items.Count - 1) : 0;
		ScrollTo(percent, speed);
	}
	
	public void ScrollTo(float pct, float duration = 1)
	{
		StopAllCoroutines();
		StartCoroutine(_ScrollTo(pct, duration));
	}
	
	public IEnumerator _ScrollTo(float pct, float duration = 1)
	{
		float val = scrollArea.Value;
		float cur = 0;
		
		while(true)
		{
			// The ease uses elapsed time before this frame's delta is added, so the first frame
			// holds the start value.
			float v = Easing.Ease(val, pct, duration, cur, EaseType.QuadraticOut);
			cur += Time.deltaTime;
			scrollArea.SetScrollPercentWithoutEvent(v);

			if(cur >= duration)
				break;

			yield return null; 
		}
		
		// Lands exactly on pct. With a duration of zero or less, the loop runs once and this line
		// sets the final value.
		scrollArea.SetScrollPercentWithoutEvent(pct);
	}

	public void AddItem(tk2dUILayout item)
	{
		// The first item starts out selected, because selectedIndex starts at 0, so it gets its
		// selected event here.
		if(Items.Count <= 0)
		{
			var coreBehavior = item.GetComponent<CoreBehaviour>();
			coreBehavior.GetEventDispatcher().DispatchEvent<ScrollPageSelectedItemEvent>(new ScrollPageSelectedItemEvent() { item = coreBehavior.gameObject });
			GetEventDispatcher().DispatchEvent<ScrollPageSelectedItemEvent>(new ScrollPageSelectedItemEvent() { item = coreBehavior.gameObject });
		}

		Items.Add(item);
		var layoutItem = new tk2dUILayoutItem();
		layoutItem.fixedSize = true;

		item.gameObject.transform.parent = scrollArea.ContentLayoutContainer.transform;
		scrollArea.ContentLayoutContainer.AddLayout(item, layoutItem);
	}
}
