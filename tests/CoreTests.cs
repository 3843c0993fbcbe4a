using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cydalor.Core;
using Cydalor.Core.Ads;
using Cydalor.Core.Async;
using Cydalor.Core.Event;
using Cydalor.Core.UserSettings;
using SimpleJSON;
using Xunit;
using EngineHost = UnityEngine.EngineHost;
using GameObject = UnityEngine.GameObject;

namespace CoreTests
{
	/// <summary>
	/// Config: dotted keys, arrays, defaults and the per-key memo.
	/// </summary>
	public class CoreConfigTests
	{
		/// <summary>
		/// Holds nested objects, a number stored as the string "1.5", an unreadable string "x", and
		/// arrays of numbers, strings and objects, so each test can reach one case of Get.
		/// </summary>
		const string Json = "{\"App\":{\"Name\":\"Oil\",\"Ads\":{\"Count\":3}},\"Speed\":\"1.5\",\"Bad\":\"x\","
			+ "\"Lives\":[1,2,3],\"Words\":[\"a\",\"b\"],\"Players\":[{\"Prefab\":\"A\"},{\"Prefab\":\"B\"}]}";

		/// <summary>
		/// The "as" cast gives null when the top-level JSON is not an object.
		/// </summary>
		static Config Parse(string json)
		{
			return new Config(JSON.Parse(json) as JSONClass);
		}

		[Fact]
		public void DottedKeysWalkNestedConfigs()
		{
			Config c = Parse(Json);
			Assert.Equal("Oil", c.Get<string>("App.Name"));
			// "App.Ads.Count" walks two nested objects, and "Speed" shows a string value "1.5"
			// being read as the float 1.5.
			Assert.Equal(3, c.Get<int>("App.Ads.Count", 0));
			Assert.Equal(1.5f, c.Get<float>("Speed", 0f));
			// Get<Config> hands back a sub-config that takes keys relative to itself.
			Assert.Equal("Oil", c.Get<Config>("App").Get<string>("Name"));
		}

		[Fact]
		public void MissingOrUnreadableValuesGiveTheDefault()
		{
			Config c = Parse(Json);
			Assert.Equal(7, c.Get<int>("App.Missing", 7));
			// A missing middle segment ("Nowhere") also falls back to the default instead of
			// throwing.
			Assert.Equal(5, c.Get<int>("Nowhere.Deeper", 5));
			// "Bad" holds "x", which cannot be read as an int, so the default 9 comes back.
			Assert.Equal(9, c.Get<int>("Bad", 9));
			// With no default given, a missing string reads as null.
			Assert.Null(c.Get<string>("Absent"));
			// Reading as long throws InvalidCastException even though a default is given, unlike
			// the missing and unreadable cases above.
			Assert.Throws<InvalidCastException>(() => c.Get<long>("App.Ads.Count", 0L));
		}

		[Fact]
		public void ArraysAreReadElementByElement()
		{
			Config c = Parse(Json);
			// An array read as a single value gives the default.
			Assert.Equal(4, c.Get<int>("Lives", 4));
			Assert.Equal(new[] { "a", "b" }, c.Get<string[]>("Words"));
			Assert.Equal("B", c.Get<Config[]>("Players")[1].Get<string>("Prefab"));
			// Read from a fresh Config so the result does not depend on c's earlier memoised read
			// of "Lives" as a single int.
			Assert.Equal(new[] { 1, 2, 3 }, Parse(Json).Get<int[]>("Lives"));
		}

		[Fact]
		public void ReadsAreMemoisedAcrossUpdates()
		{
			Config c = Parse(Json);
			Assert.Equal("Oil", c.Get<string>("App.Name"));
			Assert.Equal(2, c.Get<int>("Later", 2));
			// The update changes App.Name and Later and adds Fresh.
			c.ApplyUpdatedConfig(Parse("{\"App\":{\"Name\":\"New\"},\"Later\":5,\"Fresh\":1}"));
			// Keys read before the update keep their first answer, even the default 2 memoised for
			// the missing "Later"; only "Fresh", never read before, sees the new value.
			Assert.Equal("Oil", c.Get<string>("App.Name"));
			Assert.Equal(2, c.Get<int>("Later", 2));
			Assert.Equal(1, c.Get<int>("Fresh", 0));
		}
	}

	/// <summary>
	/// UserSettingsManager over its local (PlayerPrefs) driver.
	/// </summary>
	public class CoreUserSettingsTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts from a reset engine and
		/// its own temp directory.
		/// </summary>
		public CoreUserSettingsTests()
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("core-settings").FullName;
		}

		static UserSettingsManager NewManager()
		{
			UserSettingsConfig config = new UserSettingsConfig();
			// Keys are regular expressions: "local." keys go to the Local store and are written
			// only when it is saved, "now." keys go to the same store but are written on every
			// change; keys matching neither, such as "r", reach storage only through Save.
			config.Settings = new Dictionary<string, SettingConfig>
			{
				{ "^local\\.", new SettingConfig { Store = "Local", SaveImmediately = false } },
				{ "^now\\.", new SettingConfig { Store = "Local", SaveImmediately = true } },
			};
			UserSettingsManager m = new GameObject("settings").AddComponent<UserSettingsManager>();
			m.UserSettingsInit(config);
			return m;
		}

		/// <summary>
		/// A second manager loaded from the same storage stands for a restart; Load is expected to
		/// have succeeded by the time it returns.
		/// </summary>
		static UserSettingsManager Reloaded()
		{
			UserSettingsManager m = NewManager();
			Assert.Equal(TaskState.Succeeded, m.Load(ConflictResolutionPolicy.TakeNewest).State);
			return m;
		}

		[Fact]
		public void OnlyAllowedTypesAreKept()
		{
			UserSettingsManager m = NewManager();
			m.Set("a", 5);
			m.Set("b", true);
			Assert.Equal(5, m.Get("a", 0));
			Assert.True(m.Get("b", false));
			Assert.Equal("dflt", m.Get("missing", "dflt"));
			// A DateTime is refused with InvalidCastException and leaves no key behind.
			Assert.Throws<InvalidCastException>(() => m.Set("d", DateTime.Now));
			Assert.False(m.HasKey("d"));
		}

		[Fact]
		public void ChangesReachStorageOnlyWhenTheirStoreSaves()
		{
			UserSettingsManager m = NewManager();
			m.Set("local.x", "L");
			m.Set("r", 2);
			// The unsaved "local.x" is not yet in storage.
			Assert.False(Reloaded().HasKey("local.x"));

			// Saving the Local store writes "local.x" but not "r", which belongs to no configured
			// store.
			m.SaveStore("Local");
			UserSettingsManager after = Reloaded();
			Assert.Equal("L", after.Get("local.x", ""));
			Assert.False(after.HasKey("r"));

			// "now.y" is written at once because its setting saves immediately.
			m.Set("now.y", 1);
			Assert.Equal(1, Reloaded().Get("now.y", 0));

			// Save writes the remaining changes, including "r".
			m.Save();
			Assert.Equal(2, Reloaded().Get("r", 0));
		}

		[Fact]
		public void ClearKeyWaitsForTheNextSaveAndClearAllWipes()
		{
			UserSettingsManager m = NewManager();
			m.Set("now.a", 1);
			m.Set("now.b", 2);
			// ClearKey hides the key in memory at once, while storage still holds it until the
			// next save.
			m.ClearKey("now.a");
			Assert.False(m.HasKey("now.a"));
			Assert.True(Reloaded().HasKey("now.a"));

			// Setting "now.c" triggers an immediate save, which also carries the earlier removal
			// of "now.a".
			m.Set("now.c", 3);
			Assert.False(Reloaded().HasKey("now.a"));

			m.ClearKey("now.b");
			m.Save();
			Assert.False(Reloaded().HasKey("now.b"));

			// ClearAll removes keys from memory and storage alike with no Save call.
			m.ClearAll();
			Assert.False(m.HasKey("now.c"));
			Assert.False(Reloaded().HasKey("now.c"));
		}
	}

	/// <summary>
	/// The promise-style Task.
	/// </summary>
	public class CoreTaskTests
	{
		[Fact]
		public void ThenRunsInOrderOnSuccessAndAtOnceWhenSettled()
		{
			Task<int> t = new Task<int>();
			List<string> log = new List<string>();
			// Callbacks added while the task is pending are queued; none runs before it settles.
			t.Then(r => log.Add("a" + r));
			Task<int> doubled = t.Then(r => r * 2);
			t.Then(r => log.Add("b" + r));
			Assert.Empty(log);

			// Succeed(4) runs the queued callbacks in the order they were added, and the mapping
			// Then gives a new task whose Result is 4 * 2 = 8.
			t.Succeed(4);
			Assert.Equal(new[] { "a4", "b4" }, log);
			Assert.Equal(8, doubled.Result);

			// Then on an already settled task runs its callback at once.
			t.Then(r => log.Add("late"));
			Assert.Equal("late", log.Last());
			// A task settles only once; a second Succeed throws InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => t.Succeed(5));
		}

		[Fact]
		public void FailureReachesOnFailedAndChainedTasks()
		{
			Task t = new Task();
			Exception seen = null;
			// The same exception object reaches OnFailed and becomes the Error of the task chained
			// with Then.
			t.OnFailed(e => seen = e);
			Task chained = t.Then(() => { });
			Exception err = new Exception("x");
			t.Fail(err);
			Assert.Same(err, seen);
			Assert.Equal(TaskState.Failed, chained.State);
			Assert.Same(err, chained.Error);

			Task t2 = new Task();
			// An exception thrown inside a Then callback does not escape Succeed; it fails the
			// chained task instead.
			Action boom = () => { throw new InvalidOperationException(); };
			Task thrown = t2.Then(boom);
			t2.Succeed();
			Assert.Equal(TaskState.Failed, thrown.State);
			Assert.IsType<InvalidOperationException>(thrown.Error);

			Task t3 = new Task();
			// A value-returning Then also passes the upstream failure on unchanged.
			Task<int> valued = t3.Then(() => 1);
			t3.Fail(err);
			Assert.Same(err, valued.Error);

			Task<int> t4 = new Task<int>();
			// Maps Task<int> to Task<string>; with r = 1 the callback throws, so the mapped task
			// fails with FormatException.
			Task<string> mapped = t4.Then(r => r > 0 ? throw new FormatException() : "none");
			t4.Succeed(1);
			Assert.IsType<FormatException>(mapped.Error);
		}

		[Fact]
		public void FinallyRunsOnFailureAndAtOnceWhenSettled()
		{
			Task t = new Task();
			int n = 0;
			t.Finally(() => n++);
			Assert.Equal(0, n);
			t.Fail(new Exception("x"));
			Assert.Equal(1, n);

			// Task.FromResult() is already settled, so Finally runs at once and n becomes 2.
			Task.FromResult().Finally(() => n++);
			Assert.Equal(2, n);

			Task succeeded = new Task();
			succeeded.Finally(() => n++);
			succeeded.Succeed();
			Assert.Equal(3, n);

			// Finally added after a Then on the same task still runs when that task fails.
			Task chainedFail = new Task();
			chainedFail.Then(() => { });
			chainedFail.Finally(() => n++);
			chainedFail.Fail(new Exception("y"));
			Assert.Equal(4, n);
		}

		[Fact]
		public void WhenAllSucceedsOnceEveryTaskHas()
		{
			Task<int> a = new Task<int>();
			Task<int> b = new Task<int>();
			// The result stays Pending until every task has settled, and lists the tasks in input
			// order (1, 2) even though b finished first.
			Task<IEnumerable<Task<int>>> all = Task.WhenAll(new[] { a, b });
			b.Succeed(2);
			Assert.Equal(TaskState.Pending, all.State);
			a.Succeed(1);
			Assert.Equal(new[] { 1, 2 }, all.Result.Select(x => x.Result));

			Task c = new Task();
			// The untyped overload takes a list that mixes a pending task with one already
			// succeeded.
			Task<IEnumerable<Task>> untyped = Task.WhenAll(new List<Task> { c, Task.FromResult() });
			Assert.Equal(TaskState.Pending, untyped.State);
			c.Succeed();
			Assert.Equal(TaskState.Succeeded, untyped.State);
		}

		[Fact]
		public void WhenAllFailsWithTheFirstErrorAfterAllSettle()
		{
			Task<int> a = new Task<int>();
			Task<int> b = new Task<int>();
			Task<int> c = new Task<int>();
			// WhenAll keeps waiting after failures until c settles too, then fails with the error
			// of a, which is both first in the list and first to fail.
			Task<IEnumerable<Task<int>>> all = Task.WhenAll(new[] { a, b, c });
			Exception first = new Exception("first");
			a.Fail(first);
			b.Fail(new Exception("second"));
			Assert.Equal(TaskState.Pending, all.State);
			c.Succeed(3);
			Assert.Equal(TaskState.Failed, all.State);
			Assert.Same(first, all.Error);
		}
	}

	/// <summary>
	/// EventDispatcher and the service registry behind Context.
	/// </summary>
	public class CoreEventAndServiceTests
	{
		/// <summary>
		/// LoudPing derives from Ping so dispatch by static type can be told apart from dispatch by
		/// runtime type.
		/// </summary>
		class Ping : Event { }
		class LoudPing : Ping { }
		class CoreTestService : Service<CoreTestService> { }

		public CoreEventAndServiceTests()
		{
			EngineHost.Reset();
		}

		[Fact]
		public void EventsReachSubscribersOfTheirStaticType()
		{
			EventDispatcher d = new EventDispatcher();
			List<string> got = new List<string>();
			d.Subscribe<Ping>(p => got.Add("ping"));
			d.Subscribe<LoudPing>(p => got.Add("loud"));
			// The type argument is inferred as LoudPing, so only LoudPing subscribers hear it; the
			// Ping subscriber does not, despite inheritance.
			d.DispatchEvent(new LoudPing());
			Assert.Equal(new[] { "loud" }, got);
			// With Ping named explicitly, only the Ping subscriber hears the same LoudPing
			// instance.
			d.DispatchEvent<Ping>(new LoudPing());
			Assert.Equal(new[] { "loud", "ping" }, got);
		}

		[Fact]
		public void UnsubscribedHandlersHearNothing()
		{
			EventDispatcher d = new EventDispatcher();
			int a = 0, b = 0;
			EventHandle<Ping> h = d.Subscribe<Ping>(p => a++);
			d.Subscribe<Ping>(p => b++);
			// Unsubscribing by handle removes only that handler; the other Ping subscriber still
			// receives the event.
			d.Unsubscribe(h);
			d.DispatchEvent(new Ping());
			Assert.Equal(0, a);
			Assert.Equal(1, b);
		}

		[Fact]
		public void ServicesRegisterOncePerTypeUntilDeactivated()
		{
			// Context is a process-wide singleton, so the finally block unregisters the service
			// even when an assertion fails, keeping later tests free of it.
			Context ctx = Singleton<Context>.Instance;
			CoreTestService svc = CoreTestService.Create();
			try
			{
				Assert.False(ctx.IsServiceRegistered<CoreTestService>());
				svc.Activate();
				Assert.Same(svc, ctx.GetService<CoreTestService>());
				// global:: selects the ApplicationException declared in the global namespace, not
				// System.ApplicationException; a second Activate of the same type throws it.
				Assert.Throws<global::ApplicationException>(() => svc.Activate());
				svc.Deactivate();
				Assert.False(ctx.IsServiceRegistered<CoreTestService>());
				Assert.Throws<global::ApplicationException>(() => ctx.GetService<CoreTestService>());
			}
			finally
			{
				ctx.UnregisterService<CoreTestService>();
			}
		}
	}

	/// <summary>
	/// Scheduler: a key names one handle, and a one-shot handle fires once.
	/// </summary>
	public class CoreSchedulerTests
	{
		[Fact]
		public void AKeyedScheduleIsReplacedNotDoubledAndFiresOnce()
		{
			EngineHost.Reset();
			Scheduler scheduler = new GameObject("scheduler").AddComponent<Scheduler>();
			int fired = 0;
			ScheduleSettings keyed = new ScheduleSettings { key = "k" };
			ScheduleHandle first = scheduler.ScheduleAction(() => fired++, TimeSpan.FromHours(1), keyed);
			// Scheduling again under the same key hands back the existing handle instead of adding
			// a second one.
			Assert.Same(first, scheduler.ScheduleAction(() => fired++, TimeSpan.FromHours(1), keyed));

			EngineHost.Step();
			// Rescheduling key "k" with zero delay replaces the one-hour action; over the next two
			// frames it fires exactly once and the one-hour action never does, so fired ends at 1.
			scheduler.ScheduleAction(() => fired++, TimeSpan.Zero, keyed);
			EngineHost.Step();
			EngineHost.Step();
			Assert.Equal(1, fired);
		}
	}

	/// <summary>
	/// AdManager with a provider that answers at once; caller callbacks run in LateUpdate.
	/// </summary>
	public class CoreAdManagerTests
	{
		/// <summary>
		/// Calls back synchronously from every request: Init completes, preloads succeed and ads
		/// display at once; LastToken keeps the token so a test can close or reward that ad later.
		/// </summary>
		class CoreTestAdProvider : AdProvider
		{
			public string LastToken;
			public bool Available = true;
			public override bool IsAvailable() { return Available; }
			public override void Init() { initCompleteDelegate(this); }
			public override void HandleAdPreloadRequest(string token, string adType, Dictionary<string, object> p) { adPreloadSucceededDelegate(token); }
			public override void HandleAdRequest(string token, string adType, Dictionary<string, object> p) { LastToken = token; adDisplayedDelegate(token); }
		}

		AdManager mAds;
		CoreTestAdProvider mProvider = new CoreTestAdProvider();
		int mDisplayed, mClosed, mRewards;
		bool mLastRewarded;

		public CoreAdManagerTests()
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("core-ads").FullName;
			mAds = new GameObject("ads").AddComponent<AdManager>();
		}

		void InitWithProvider()
		{
			bool ok = false;
			mAds.RegisterAdProvider(mProvider, "AdinCube");
			mAds.Init(() => ok = true, () => { });
			Assert.True(ok);
		}

		void Show(AdTypes type)
		{
			// Counts displays, closes and rewards, and records whether the last close was
			// rewarded.
			mAds.ShowAd(type, () => mDisplayed++, (rewarded, p) => { mClosed++; mLastRewarded = rewarded; },
				() => { }, p => mRewards++, null);
		}

		static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				EngineHost.Step();
		}

		[Fact]
		public void WithoutProvidersInitFailsAndRequestsFailAtOnce()
		{
			bool initFailed = false, preloadFailed = false, unavailable = false;
			// With no provider registered, the init failure, preload failure and unavailable
			// callbacks all run before the calls return.
			mAds.Init(() => { }, () => initFailed = true);
			mAds.PreloadAd(AdTypes.Interstitial, () => { }, () => preloadFailed = true);
			mAds.ShowAd(AdTypes.Interstitial, () => { }, (r, p) => { }, () => unavailable = true);
			Assert.True(initFailed);
			Assert.True(preloadFailed);
			Assert.True(unavailable);
			Assert.False(mAds.IsPreloaded(AdTypes.Interstitial));
		}

		[Fact]
		public void PreloadCompletesOnTheNextFrameAndFailsOnAnUnavailableProvider()
		{
			InitWithProvider();
			bool done = false, failed = false;
			// The provider succeeds synchronously, yet the caller's completion arrives only after
			// one frame.
			mAds.PreloadAd(AdTypes.Interstitial, () => done = true, () => { });
			Assert.False(done);
			Frames(1);
			Assert.True(done);

			// An unavailable provider fails the preload at once, without waiting for a frame.
			mProvider.Available = false;
			mAds.PreloadAd(AdTypes.Interstitial, () => { }, () => failed = true);
			Assert.True(failed);
		}

		[Fact]
		public void InterstitialClosesOnceWithoutReward()
		{
			InitWithProvider();
			Show(AdTypes.Interstitial);
			Frames(1);
			Assert.Equal(1, mDisplayed);
			// The provider's close reaches the caller only on the next frame, unrewarded.
			mProvider.adClosedDelegate(mProvider.LastToken, false, null);
			Assert.Equal(0, mClosed);
			Frames(1);
			Assert.Equal(1, mClosed);
			Assert.False(mLastRewarded);

			// A second close for the same token is ignored; mClosed stays 1.
			mProvider.adClosedDelegate(mProvider.LastToken, false, null);
			Frames(1);
			Assert.Equal(1, mClosed);
		}

		[Fact]
		public void AdsShownBeforeTheyLoadAreReportedUnavailable()
		{
			// Gives the AdinCube provider Android keys so the real AdinCubeAdProvider can
			// initialise.
			AppConfig.Initialize(new UnityEngine.TextAsset("{\"Ads\":{\"Providers\":{\"AdinCube\":{\"Android\":{\"KeyAdin\":\"k\",\"KeyAdMob\":\"m\",\"HouseAd\":\"h\"}}}}}"));
			// Ads that an earlier boot in this process left loaded are taken first.
			if (AdinCube.Interstitial.IsReady())
				AdinCube.Interstitial.Show();
			if (AdinCube.Rewarded.IsReady())
				AdinCube.Rewarded.Show();
			bool ok = false;
			int unavailable = 0;
			mAds.RegisterAdProvider(new AdinCubeAdProvider(), "AdinCube");
			mAds.Init(() => ok = true, () => { });
			Assert.True(ok);
			// Nothing has loaded yet, so after one frame all three ad types have reported
			// unavailable.
			foreach (AdTypes type in new[] { AdTypes.Boot, AdTypes.Interstitial, AdTypes.RewardVideo })
				mAds.ShowAd(type, () => { }, (r, p) => { }, () => unavailable++);
			Frames(1);
			Assert.Equal(3, unavailable);
		}

		[Fact]
		public void RewardAdCloseWaitsForALateReward()
		{
			InitWithProvider();
			Show(AdTypes.RewardVideo);
			// A reward video closed without a reward is held; 15 frames later the caller still has
			// no close.
			mProvider.adClosedDelegate(mProvider.LastToken, false, null);
			Frames(15);
			Assert.Equal(0, mClosed);

			// The late reward releases the held close: the reward callback runs and the close
			// follows with rewarded true.
			mProvider.adRewardReceievedDelegate(mProvider.LastToken, new Dictionary<string, object>());
			Frames(1);
			Assert.Equal(1, mRewards);
			Assert.Equal(1, mClosed);
			Assert.True(mLastRewarded);
		}

		[Fact]
		public void RewardAdCloseGoesThroughAfterTwoSecondsWithoutReward()
		{
			InitWithProvider();
			// ContinueGame is held like a reward video: its close stays back through 45 frames and
			// comes through, unrewarded and with no reward callback, within the next 30.
			Show(AdTypes.ContinueGame);
			mProvider.adClosedDelegate(mProvider.LastToken, false, null);
			Frames(45);
			Assert.Equal(0, mClosed);
			Frames(30);
			Assert.Equal(1, mClosed);
			Assert.False(mLastRewarded);
			Assert.Equal(0, mRewards);
		}
	}
}
