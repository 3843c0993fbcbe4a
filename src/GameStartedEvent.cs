/*
 * Empty event type that is raised when a game starts.
 */
using UnityEngine;


using Cydalor.Core.Event;

public class GameStartedEvent : EventHelper<GameStartedEvent>
{
    public GameStartedEvent()
    {
    }
    
}
