// Rule tests for gameplay: where a plunged straw ends against a cave, a cave drunk down to the
// straw's tip, the level panners, Score with its events and bests, and the heaven portal. They
// build the prefabs of src/Start/GameplayPrefabs.cs and run frames through the engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cydalor.Core;
using Cydalor.Core.Event;
using UnityEngine;
using Xunit;

public class GameplayTests : IDisposable
{
	private readonly string mDataPath = Path.Combine(Path.GetTempPath(), "gameplay-" + Guid.NewGuid().ToString("N"));
	private readonly List<Action> mCleanup = new List<Action>();

	public GameplayTests()
	{
		Directory.CreateDirectory(mDataPath);
		Boot();
	}

	public void Dispose()
	{
		foreach (Action cleanup in mCleanup)
		{
			cleanup();
		}
		EngineHost.Reset();
		Directory.Delete(mDataPath, true);
	}

	private void Boot()
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = mDataPath;
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		AppConfig.Initialize("Config");
		PlayerConfig.Load();
		GameplayPrefabs.RegisterPrefabs();
	}

	private void Listen<T>(Action<T> action) where T : Cydalor.Core.Event.Event
	{
		EventDispatcher dispatcher = Singleton<Context>.Instance.GetEventDispatcher();
		EventHandle<T> handle = dispatcher.Subscribe(action);
		mCleanup.Add(() => dispatcher.Unsubscribe(handle));
	}

	/// <summary>
	/// Runs a coroutine on host until it ends, at most ten seconds of game time.
	/// </summary>
	private static void Run(MonoBehaviour host, IEnumerator routine)
	{
		bool done = false;
		host.StartCoroutine(Then(routine, () => done = true));
		for (int i = 0; i < 300 && !done; i++)
		{
			EngineHost.Step();
		}
		Assert.True(done);
	}

	private static IEnumerator Then(IEnumerator routine, Action after)
	{
		yield return routine;
		after();
	}

	/// <summary>
	/// A level block at x on the ground line (y 0), its cave started and then filled to oilLevel.
	/// </summary>
	private static OilCave Cave(float x, float oilLevel)
	{
		LevelBlock block = UnityEngine.Object.Instantiate(Resources.Load<LevelBlock>("LevelBlocks/Dirt/Block_Small"));
		block.transform.position = new Vector3(x, 0f, 0f);
		EngineHost.Step();
		OilCave cave = block.GetComponentInChildren<OilCave>();
		cave.defaultOilLevel = oilLevel;
		return cave;
	}

	/// <summary>
	/// A straw over the cave, grown above the ground and plunged so its tip ends at tipY.
	/// </summary>
	private static Straw Plunge(OilCave cave, float tipY)
	{
		Straw straw = UnityEngine.Object.Instantiate(Resources.Load<Straw>("Prefabs/Straw"));
		straw.transform.position = new Vector3(cave.transform.position.x, 0.3f, 0f);
		Run(straw, straw.ExpandToHeight(-tipY));
		Run(straw, straw.InsertIntoGround(0f));
		return straw;
	}

	private static float CaveTop(OilCave cave)
	{
		return cave.GetComponent<Collider2D>().bounds.max.y;
	}

	[Fact]
	public void OnlyATipInTheOilScoresAndOneNearItsBaseIsPerfect()
	{
		OilCave shortCave = Cave(0f, 0.75f);
		Straw shortStraw = Plunge(shortCave, CaveTop(shortCave) + 0.3f);
		Assert.False(shortStraw.IsInOil());

		OilCave dryCave = Cave(20f, 0.75f);
		Straw dryStraw = Plunge(dryCave, dryCave.OilHeight() + 0.1f);
		Assert.False(dryStraw.IsInOil());

		OilCave oilCave = Cave(40f, 0.75f);
		Straw oilStraw = Plunge(oilCave, oilCave.OilBase() + Tolerance() + 0.2f);
		Assert.True(oilStraw.IsInOil());
		Assert.False(oilStraw.IsPerfect());

		OilCave perfectCave = Cave(60f, 0.75f);
		Straw perfectStraw = Plunge(perfectCave, perfectCave.OilBase() + Tolerance() / 2f);
		Assert.True(perfectStraw.IsInOil());
		Assert.True(perfectStraw.IsPerfect());

		OilCave throughCave = Cave(80f, 0.75f);
		Straw throughStraw = Plunge(throughCave, throughCave.OilBase() - 0.3f);
		Assert.False(throughStraw.IsInOil());
		Assert.False(throughStraw.IsPerfect());
	}

	/// <summary>
	/// The perfect tolerance a straw reads from the config as it wakes.
	/// </summary>
	private static float Tolerance()
	{
		return AppConfig.Get<float>("Gameplay.PerfectTolerance");
	}

	[Fact]
	public void DrinkingDrainsTheCaveToTheStrawsTipReportingEachFramesOil()
	{
		OilCave cave = Cave(0f, 0.75f);
		Bounds box = cave.GetComponent<Collider2D>().bounds;
		Straw straw = Plunge(cave, box.min.y + 0.4f);
		Assert.True(straw.IsInOil());

		float total = 0f;
		int frames = 0;
		Run(straw, straw.DrinkOil(delta => { total += delta; frames++; }));

		float line = 0.4f / box.size.y;
		float capacity = cave.GetCapacity();
		Assert.Equal(line * capacity, cave.GetOilLevel(), 3);
		// Whole frames are reported, so the last one may overshoot the line by up to one frame.
		float drunk = (0.75f - line) * capacity;
		Assert.InRange(total, drunk - 0.001f, drunk + Time.deltaTime * 0.3f * capacity + 0.001f);
		Assert.True(frames > 1);

		// A second drink, deeper, starts from the level the first one left.
		float second = 0f;
		cave.CalculateStrawInsertionDepth(box.min.y + 0.2f);
		Run(cave, cave.DepleteOil(delta => second += delta));
		drunk = (line - 0.2f / box.size.y) * capacity;
		Assert.InRange(second, drunk - 0.001f, drunk + Time.deltaTime * 0.3f * capacity + 0.001f);
	}

	private static List<float> CheckpointXs()
	{
		return LevelPanner.AllCheckpoints.Select(c => c.transform.position.x).ToList();
	}

	private static LevelPanner BuildLevel()
	{
		EngineHost.RegisterScene("Level", () => GameplayPrefabs.BuildLevel(Vector3.zero));
		EngineHost.LoadScene("Level");
		return LevelPanner.MainPanner;
	}

	[Fact]
	public void PanningMovesCheckpointsInOrderAndRelaysBlocksThatLeaveOnTheLeft()
	{
		LevelPanner main = BuildLevel();
		main.Reset(false);
		List<float> xs = CheckpointXs();
		Assert.Equal(main.numBlocks, xs.Count);
		for (int i = 0; i < xs.Count; i++)
		{
			Assert.Equal(xs[i], main.GetBlock(i).GetComponentInChildren<Checkpoint>().transform.position.x, 3);
			if (i > 0)
			{
				Assert.Equal(main.GetBlock(i - 1).width, xs[i] - xs[i - 1], 3);
			}
		}

		GameObject leftStraw = new GameObject("LeftStraw");
		main.AddChild(leftStraw.transform);
		main.Pan(2.5f);
		Assert.Equal(xs.Select(x => x - 2.5f), CheckpointXs(), new FloatComparer());
		Assert.Equal(-2.5f, leftStraw.transform.position.x, 3);

		// The first block now ends left of the panner's origin: it goes, and a new one is laid last.
		LevelBlock first = main.GetBlock(0);
		LevelBlock second = main.GetBlock(1);
		main.Pan(first.width - 2f);
		List<float> after = CheckpointXs();
		Assert.Same(second, main.GetBlock(0));
		Assert.Equal(main.numBlocks, after.Count);
		Assert.Equal(xs.Last() - 0.5f, after.Last(), 3);
		EngineHost.Step();
		Assert.True(first == null);
	}

	[Fact]
	public void OptionalPannersAreLaidOnlyWhenAsked()
	{
		BuildLevel();
		LevelPanner optional = LevelPanner.AllPanners.Single(p => p.isOptional);
		optional.Reset(false);
		Assert.Null(optional.GetBlock(0));
		optional.Reset(true);
		Assert.NotNull(optional.GetBlock(0));
	}

	[Fact]
	public void EveryScoreSetIsAnnouncedAndOnlyARaisedBestIsANewBestThatPersists()
	{
		List<string> changes = new List<string>();
		List<TopScoreType> bests = new List<TopScoreType>();
		Listen<ScoreChangedEvent>(e => changes.Add(e.scoreType + " " + e.score));
		Listen<NewBestEvent>(e => bests.Add(e.type));

		Score.Current = 4;
		Score.BestEver = 4;
		Score.BestToday = 4;
		Score.BestToday = 0;
		Assert.Equal(new[] { "Current 4", "BestEver 4", "BestToday 4", "BestToday 0" }, changes);
		Assert.Equal(new[] { TopScoreType.AllTime, TopScoreType.Daily }, bests);

		PlayerConfig.Save();
		Boot();
		Assert.Equal(4, Score.BestEver);
		Assert.Equal(0, Score.BestToday);
	}

	[Fact]
	public void ThePortalFiresOnceWhenThePannedLevelBringsItToThePlayer()
	{
		LevelPanner main = BuildLevel();
		main.Reset(false);
		Player player = new GameObject("Player").AddComponent<Player>();
		// GameplayService pans every panner as the player walks.
		Player.OnMovedDelegate pan = (p, d) => { foreach (LevelPanner panner in LevelPanner.AllPanners) panner.Pan(d); };
		Player.onPlayerMovedDelegate += pan;
		mCleanup.Add(() => Player.onPlayerMovedDelegate -= pan);

		Portal portal = UnityEngine.Object.Instantiate(Resources.Load<Portal>("Prefabs/Portal"));
		portal.Initialize();
		portal.Hide();
		int entered = 0;
		portal.OnPlayerEnter += () => entered++;
		portal.Spawn(main.GetBlock(2).transform, new Vector3(5f, 0f, 0f));

		Run(player, player.MoveAbsoluteDistance(4f, 0.5f));
		Assert.Equal(0, entered);
		Run(player, player.MoveAbsoluteDistance(2f, 0.3f));
		Assert.Equal(1, entered);
		Run(player, player.MoveAbsoluteDistance(2f, 0.3f));
		Assert.Equal(1, entered);
	}

	private class FloatComparer : IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return Math.Abs(a - b) < 0.001f; }
		public int GetHashCode(float f) { return 0; }
	}
}
