using Cydalor.Core;

/// <summary>
/// The run's score and the two bests. Every set dispatches ScoreChangedEvent; a raised best also
/// dispatches NewBestEvent. The bests live in PlayerConfig, so they persist with it.
/// </summary>
public static class Score
{
	private const string kBestTodayKey = "BestScoreToday";
	private const string kBestEverKey = "BestScoreEver";

	private static int mCurrent = 0;

	public static int Current
	{
		get { return mCurrent; }
		set
		{
			mCurrent = value;
			Dispatch(new ScoreChangedEvent(ScoreType.Current, value));
		}
	}

	public static int BestToday
	{
		get { return PlayerConfig.Get<int>(kBestTodayKey, 0); }
		set { SetBest(kBestTodayKey, ScoreType.BestToday, TopScoreType.Daily, value); }
	}

	public static int BestEver
	{
		get { return PlayerConfig.Get<int>(kBestEverKey, 0); }
		set { SetBest(kBestEverKey, ScoreType.BestEver, TopScoreType.AllTime, value); }
	}

	private static void SetBest(string key, ScoreType scoreType, TopScoreType topType, int value)
	{
		bool raised = value > PlayerConfig.Get<int>(key, 0);
		PlayerConfig.Set<int>(key, value);
		Dispatch(new ScoreChangedEvent(scoreType, value));
		if (raised)
		{
			Dispatch(new NewBestEvent(topType));
		}
	}

	private static void Dispatch<T>(T evt) where T : Cydalor.Core.Event.Event
	{
		Singleton<Context>.Instance.GetEventDispatcher().DispatchEvent(evt);
	}
}
