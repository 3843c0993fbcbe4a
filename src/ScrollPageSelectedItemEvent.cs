/*
 * An event carrying the page item that became selected, either after a snap or as the first item
 * added.
 */
using Cydalor.Core.Event;
using UnityEngine;

public class ScrollPageSelectedItemEvent : EventHelper<ScrollPageSelectedItemEvent> 
{
	public GameObject			item;
}
