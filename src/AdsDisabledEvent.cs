/*
 * Event type with no data, dispatched by purchase handlers when they turn ads off.
 */
using Cydalor.Core;
using Cydalor.Core.Event;

public class AdsDisabledEvent : EventHelper<AdsDisabledEvent> {
}
