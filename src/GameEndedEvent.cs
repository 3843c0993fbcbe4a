/*
 * Empty event type that is raised when a game ends.
 */
using UnityEngine;

using Cydalor.Core.Event;

public class GameEndedEvent : EventHelper<GameEndedEvent>
{
    public GameEndedEvent()
    {
    }

}
