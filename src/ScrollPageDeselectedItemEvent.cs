/*
 * An event carrying the page item that stopped being selected.
 */
using Cydalor.Core.Event;
using UnityEngine;

public class ScrollPageDeselectedItemEvent : EventHelper<ScrollPageDeselectedItemEvent> 
{
	public GameObject			item;
}
