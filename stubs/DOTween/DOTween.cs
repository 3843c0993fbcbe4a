// Stand-in for DOTween (DG.Tweening), the tweening package: only the calls the game makes.
// Tweens interpolate for real over game time (Time.deltaTime): a hidden driver object, made on
// first use and kept over scene loads, advances every live tween once a frame. Like DOTween, a
// tween plays from the frame after it is made, takes its start value when it starts, eases with
// OutQuad unless told otherwise (a Sequence: Linear) and is killed when it completes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InExpo, OutExpo, InOutExpo, InElastic, OutElastic, InBack, OutBack,
		InOutBack, InBounce, OutBounce, InOutBounce
	}

	public enum LoopType { Restart, Yoyo, Incremental }

	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal Sequence parent;
		internal bool playing = true, killed, started, completed;
		internal int bornTick, lastLoop = -1;

		/// <summary>Length with delay and loops (infinite loops count once, as inside a Sequence).</summary>
		internal float Span { get { return delay + duration * Math.Max(1, loops); } }

		/// <summary>Puts the tween at time t after its start, delay included.</summary>
		internal void Goto(float t)
		{
			if (t < delay)
			{
				if (started)
					Apply(0, 0);
				completed = false;
				return;
			}
			if (!started)
			{
				started = true;
				Startup();
			}
			int count = loops < 0 ? int.MaxValue : Math.Max(1, loops);
			int loop;
			float p;
			bool done;
			if (duration <= 0)
			{
				loop = loops < 0 ? 0 : count - 1;
				p = 1;
				done = loops >= 0;
			}
			else
			{
				double at = (t - delay) / (double)duration;
				done = loops >= 0 && at >= count;
				loop = done ? count - 1 : (int)Math.Floor(at);
				p = done ? 1 : (float)(at - loop);
			}
			if (loop != lastLoop)
			{
				lastLoop = loop;
				OnLoop();
			}
			Apply(loop, p);
			if (done && !completed)
			{
				completed = true;
				if (onComplete != null)
					onComplete();
			}
			else if (!done)
				completed = false;
		}

		/// <summary>Eased progress of loop number loop: yoyo runs odd loops back, incremental adds the loop.</summary>
		internal float Eased(int loop, float p)
		{
			float q = loopType == LoopType.Yoyo && (loop & 1) == 1 ? 1 - p : p;
			return EaseMath.Evaluate(ease, q) + (loopType == LoopType.Incremental ? loop : 0);
		}

		internal virtual void Startup() { }
		internal virtual void OnLoop() { }
		internal abstract void Apply(int loop, float p);
	}

	public class Tweener : Tween
	{
		readonly Func<Action<float>> mStartup;
		Action<float> mSet;

		/// <summary>startup reads the start value and answers the setter of eased progress (0 start, 1 end).</summary>
		internal Tweener(object target, float duration, Func<Action<float>> startup)
		{
			this.target = target;
			this.duration = duration;
			mStartup = startup;
			DOTween.Add(this);
		}

		internal override void Startup() { mSet = mStartup(); }
		internal override void Apply(int loop, float p) { mSet(Eased(loop, p)); }
	}

	public sealed class Sequence : Tween
	{
		readonly List<Tween> mChildren = new List<Tween>();
		readonly List<float> mStarts = new List<float>();
		float mLastStart;

		internal Sequence()
		{
			ease = Ease.Linear;
			DOTween.Add(this);
		}

		Sequence Add(float at, Tween t)
		{
			t.parent = this;
			t.playing = true;
			mChildren.Add(t);
			mStarts.Add(at);
			duration = Math.Max(duration, at + t.Span);
			return this;
		}

		/// <summary>Runs t after everything added so far.</summary>
		public Sequence Append(Tween t) { mLastStart = duration; return Add(duration, t); }
		/// <summary>Runs t alongside the last appended or inserted tween.</summary>
		public Sequence Join(Tween t) { return Add(mLastStart, t); }
		public Sequence Insert(float atPosition, Tween t) { mLastStart = atPosition; return Add(atPosition, t); }
		public Sequence AppendInterval(float interval) { duration += interval; return this; }
		public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }
		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			return Add(atPosition, new CallbackTween(callback));
		}

		internal override void OnLoop()
		{
			foreach (Tween t in mChildren)
				t.completed = false;
		}

		internal override void Apply(int loop, float p)
		{
			float q = loopType == LoopType.Yoyo && (loop & 1) == 1 ? 1 - p : p;
			float at = EaseMath.Evaluate(ease, q) * duration;
			for (int i = 0; i < mChildren.Count; i++)
				mChildren[i].Goto(at - mStarts[i]);
		}
	}

	sealed class CallbackTween : Tween
	{
		internal CallbackTween(TweenCallback callback) { onComplete = callback; }
		internal override void Apply(int loop, float p) { }
	}

	/// <summary>Advances the tweens each frame; lives on a hidden object kept over scene loads.</summary>
	public sealed class DOTweenComponent : MonoBehaviour
	{
		internal int tick;

		void Update() { DOTween.Advance(Time.deltaTime, tick); }
		void LateUpdate() { tick++; }
	}

	public static class DOTween
	{
		static readonly List<Tween> sTweens = new List<Tween>();
		static DOTweenComponent sDriver;

		public static Sequence Sequence() { return new Sequence(); }

		internal static void Add(Tween t)
		{
			if (sDriver == null)
			{
				// Also after a host reset destroyed the old driver: its tweens went with it.
				sTweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				sDriver = go.AddComponent<DOTweenComponent>();
			}
			t.bornTick = sDriver.tick;
			sTweens.Add(t);
		}

		internal static void Advance(float dt, int tick)
		{
			// Callbacks may add tweens, so the list is walked by index.
			for (int i = 0; i < sTweens.Count; i++)
			{
				Tween t = sTweens[i];
				if (t.killed || t.parent != null || !t.playing || t.bornTick == tick)
					continue;
				// A tween whose object was destroyed dies with it.
				UnityEngine.Object o = t.target as UnityEngine.Object;
				if (t.target is UnityEngine.Object && o == null)
				{
					t.killed = true;
					continue;
				}
				t.elapsed += dt;
				try
				{
					t.Goto(t.elapsed);
				}
				catch (Exception e)
				{
					t.killed = true;
					Debug.LogException(e);
				}
				if (t.completed)
					t.killed = true;
			}
			sTweens.RemoveAll(t => t.killed || t.parent != null);
		}

		/// <summary>Kills the tweens on target (the object a shortcut was called on); answers how many.</summary>
		public static int Kill(object target, bool complete = false)
		{
			int n = 0;
			foreach (Tween t in sTweens.ToArray())
				if (!t.killed && t.parent == null && Equals(t.target, target))
				{
					t.Kill(complete);
					n++;
				}
			return n;
		}

		public static int KillAll(bool complete = false)
		{
			int n = 0;
			foreach (Tween t in sTweens.ToArray())
				if (!t.killed && t.parent == null)
				{
					t.Kill(complete);
					n++;
				}
			return n;
		}
	}

	public static class TweenExtensions
	{
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
		public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }

		public static bool IsActive(this Tween t) { return !t.killed; }
		public static bool IsPlaying(this Tween t) { return !t.killed && t.playing && !t.completed; }
		public static bool IsComplete(this Tween t) { return t.completed; }

		/// <summary>Stops the tween for good; with complete it first jumps to its end.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t.killed)
				return;
			if (complete && t.loops >= 0)
				t.Goto(t.Span);
			t.killed = true;
		}

		public static void Complete(this Tween t)
		{
			if (!t.killed && t.loops >= 0)
				t.Goto(t.Span);
		}

		/// <summary>For a coroutine: waits while the tween is alive and not complete.</summary>
		public static IEnumerator WaitForCompletion(this Tween t)
		{
			while (!t.killed && !t.completed)
				yield return null;
		}
	}

	/// <summary>The shortcuts: each tweens one property of the object it is called on.</summary>
	public static class ShortcutExtensions
	{
		static Tweener V3(Component target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 a = get();
				Vector3 d = end - a;
				return e => set(a + d * e);
			});
		}

		static Tweener Axis(Component target, float duration, Func<Vector3> get, Action<Vector3> set, int axis, float end)
		{
			return new Tweener(target, duration, () =>
			{
				float a = axis == 0 ? get().x : get().y;
				return e =>
				{
					Vector3 v = get();
					if (axis == 0)
						v.x = a + (end - a) * e;
					else
						v.y = a + (end - a) * e;
					set(v);
				};
			});
		}

		static Tweener Rotate(Component target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, RotateMode mode)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 a = get();
				Vector3 d = mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd ? end : end - a;
				if (mode == RotateMode.Fast)
					d = new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z));
				return e => set(a + d * e);
			});
		}

		static float Shortest(float degrees)
		{
			float r = (degrees % 360 + 540) % 360 - 180;
			return r;
		}

		static Tweener Fade(Component target, float duration, Func<Color> get, Action<Color> set, float end)
		{
			return new Tweener(target, duration, () =>
			{
				float a = get().a;
				return e =>
				{
					Color c = get();
					c.a = a + (end - a) * e;
					set(c);
				};
			});
		}

		static Tweener ColorTo(Component target, float duration, Func<Color> get, Action<Color> set, Color end)
		{
			return new Tweener(target, duration, () =>
			{
				Color a = get();
				return e => set(new Color(a.r + (end.r - a.r) * e, a.g + (end.g - a.g) * e, a.b + (end.b - a.b) * e, a.a + (end.a - a.a) * e));
			});
		}

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			return V3(t, duration, () => t.position, v => t.position = v, endValue);
		}

		public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return Axis(t, duration, () => t.position, v => t.position = v, 0, endValue);
		}

		public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return Axis(t, duration, () => t.position, v => t.position = v, 1, endValue);
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			return V3(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);
		}

		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return Axis(t, duration, () => t.localPosition, v => t.localPosition = v, 0, endValue);
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return Axis(t, duration, () => t.localPosition, v => t.localPosition = v, 1, endValue);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return V3(t, duration, () => t.localScale, v => t.localScale = v, endValue);
		}

		public static Tweener DOScale(this Transform t, float endValue, float duration)
		{
			return V3(t, duration, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue));
		}

		/// <summary>Fast takes the short way round; FastBeyond360 turns the full difference (0 to 360 is a turn).</summary>
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(t, duration, () => t.eulerAngles, v => t.eulerAngles = v, endValue, mode);
		}

		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, mode);
		}

		/// <summary>
		/// Swings the scale by punch and back, vibrato half-swings fading out over the tween; swings
		/// against the punch are scaled by elasticity (0..1).
		/// </summary>
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Tweener tw = new Tweener(t, duration, () =>
			{
				Vector3 a = t.localScale;
				return e =>
				{
					float x = e - MathF.Floor(e);
					float s = MathF.Sin(x * MathF.PI * Math.Max(1, vibrato)) * (1 - x);
					t.localScale = a + punch * (s < 0 ? s * Math.Clamp(elasticity, 0f, 1f) : s);
				};
			});
			tw.ease = Ease.Linear;
			return tw;
		}

		public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
		{
			return Fade(r, duration, () => r.color, c => r.color = c, endValue);
		}

		public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
		{
			return ColorTo(r, duration, () => r.color, c => r.color = c, endValue);
		}

		public static Tweener DOFade(this tk2dBaseSprite s, float endValue, float duration)
		{
			return Fade(s, duration, () => s.color, c => s.color = c, endValue);
		}

		public static Tweener DOColor(this tk2dBaseSprite s, Color endValue, float duration)
		{
			return ColorTo(s, duration, () => s.color, c => s.color = c, endValue);
		}

		public static Tweener DOFade(this tk2dTextMesh m, float endValue, float duration)
		{
			return Fade(m, duration, () => m.color, c => m.color = c, endValue);
		}

		public static Tweener DOColor(this tk2dTextMesh m, Color endValue, float duration)
		{
			return ColorTo(m, duration, () => m.color, c => m.color = c, endValue);
		}

		/// <summary>Kills the tweens made by shortcuts on this object; answers how many.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}

	/// <summary>The standard easing curves, progress 0..1 in and out.</summary>
	static class EaseMath
	{
		const float kBack = 1.70158f;

		internal static float Evaluate(Ease ease, float x)
		{
			const float c3 = kBack + 1, c2 = kBack * 1.525f, c4 = 2 * MathF.PI / 3;
			switch (ease)
			{
				case Ease.Linear: return x;
				case Ease.InSine: return 1 - MathF.Cos(x * MathF.PI / 2);
				case Ease.OutSine: return MathF.Sin(x * MathF.PI / 2);
				case Ease.InOutSine: return -(MathF.Cos(MathF.PI * x) - 1) / 2;
				case Ease.InQuad: return x * x;
				case Ease.InOutQuad: return x < 0.5f ? 2 * x * x : 1 - MathF.Pow(-2 * x + 2, 2) / 2;
				case Ease.InCubic: return x * x * x;
				case Ease.OutCubic: return 1 - MathF.Pow(1 - x, 3);
				case Ease.InOutCubic: return x < 0.5f ? 4 * x * x * x : 1 - MathF.Pow(-2 * x + 2, 3) / 2;
				case Ease.InQuart: return x * x * x * x;
				case Ease.OutQuart: return 1 - MathF.Pow(1 - x, 4);
				case Ease.InOutQuart: return x < 0.5f ? 8 * x * x * x * x : 1 - MathF.Pow(-2 * x + 2, 4) / 2;
				case Ease.InExpo: return x <= 0 ? 0 : MathF.Pow(2, 10 * x - 10);
				case Ease.OutExpo: return x >= 1 ? 1 : 1 - MathF.Pow(2, -10 * x);
				case Ease.InOutExpo:
					if (x <= 0 || x >= 1) return x <= 0 ? 0 : 1;
					return x < 0.5f ? MathF.Pow(2, 20 * x - 10) / 2 : (2 - MathF.Pow(2, -20 * x + 10)) / 2;
				case Ease.InElastic:
					if (x <= 0 || x >= 1) return x <= 0 ? 0 : 1;
					return -MathF.Pow(2, 10 * x - 10) * MathF.Sin((x * 10 - 10.75f) * c4);
				case Ease.OutElastic:
					if (x <= 0 || x >= 1) return x <= 0 ? 0 : 1;
					return MathF.Pow(2, -10 * x) * MathF.Sin((x * 10 - 0.75f) * c4) + 1;
				case Ease.InBack: return c3 * x * x * x - kBack * x * x;
				case Ease.OutBack: return 1 + c3 * MathF.Pow(x - 1, 3) + kBack * MathF.Pow(x - 1, 2);
				case Ease.InOutBack:
					return x < 0.5f
						? MathF.Pow(2 * x, 2) * ((c2 + 1) * 2 * x - c2) / 2
						: (MathF.Pow(2 * x - 2, 2) * ((c2 + 1) * (x * 2 - 2) + c2) + 2) / 2;
				case Ease.InBounce: return 1 - OutBounce(1 - x);
				case Ease.OutBounce: return OutBounce(x);
				case Ease.InOutBounce: return x < 0.5f ? (1 - OutBounce(1 - 2 * x)) / 2 : (1 + OutBounce(2 * x - 1)) / 2;
				default: return 1 - (1 - x) * (1 - x);   // OutQuad, DOTween's default
			}
		}

		static float OutBounce(float x)
		{
			const float n1 = 7.5625f, d1 = 2.75f;
			if (x < 1 / d1) return n1 * x * x;
			if (x < 2 / d1) { x -= 1.5f / d1; return n1 * x * x + 0.75f; }
			if (x < 2.5 / d1) { x -= 2.25f / d1; return n1 * x * x + 0.9375f; }
			x -= 2.625f / d1;
			return n1 * x * x + 0.984375f;
		}
	}
}
