using Cydalor.Core.Event;

/// <summary>
/// Event raised on the Context's dispatcher whenever one of the scores is set.
/// </summary>
public class ScoreChangedEvent : EventHelper<ScoreChangedEvent>
{
	public ScoreType scoreType;
	public int score;

	public ScoreChangedEvent(ScoreType type, int value)
	{
		scoreType = type;
		score = value;
	}
}
