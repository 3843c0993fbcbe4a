/*
 * Empty event type that PlayScreenMenu dispatches when play is accepted.
 */
using UnityEngine;
using Cydalor.Core.Event;

public class PlayButtonPressedEvent : EventHelper<PlayButtonPressedEvent> {

}
