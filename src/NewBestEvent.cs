/*
 * Event that carries which kind of top score was newly beaten.
 */
using UnityEngine;

using Cydalor.Core.Event;

public class NewBestEvent : EventHelper<NewBestEvent>
{
    public TopScoreType type;

    public NewBestEvent(TopScoreType t)
    {
        type = t;
    }
}
