// Stand-in for DOTween (DG.Tweening), the tweening package: only the calls the game makes.
// Tweens interpolate for real over game time (Time.deltaTime): a hidden driver object, made on
// first use and kept over scene loads, advances every live tween once a frame. Like DOTween, a
// tween plays from the frame after it is made, takes its start value when it starts, eases with
// OutQuad unless told otherwise (a Sequence: Linear) and is killed when it completes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear, OutQuad
	}

	public enum LoopType { Restart, Incremental }

	public enum RotateMode { FastBeyond360 }

	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal Sequence parent;
		internal bool killed, started, completed;
		internal int bornTick;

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
			Apply(loop, p);
			completed = done;
		}

		/// <summary>Eased progress of loop number loop: incremental adds the loop.</summary>
		internal float Eased(int loop, float p)
		{
			return EaseMath.Evaluate(ease, p) + (loopType == LoopType.Incremental ? loop : 0);
		}

		internal virtual void Startup() { }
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
			mChildren.Add(t);
			mStarts.Add(at);
			duration = Math.Max(duration, at + t.Span);
			return this;
		}

		/// <summary>Runs t after everything added so far.</summary>
		public Sequence Append(Tween t) { mLastStart = duration; return Add(duration, t); }
		/// <summary>Runs t alongside the last appended tween.</summary>
		public Sequence Join(Tween t) { return Add(mLastStart, t); }

		internal override void Apply(int loop, float p)
		{
			float at = EaseMath.Evaluate(ease, p) * duration;
			for (int i = 0; i < mChildren.Count; i++)
				mChildren[i].Goto(at - mStarts[i]);
		}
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
			for (int i = 0; i < sTweens.Count; i++)
			{
				Tween t = sTweens[i];
				if (t.killed || t.parent != null || t.bornTick == tick)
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
		public static int Kill(object target)
		{
			int n = 0;
			foreach (Tween t in sTweens.ToArray())
				if (!t.killed && t.parent == null && Equals(t.target, target))
				{
					t.killed = true;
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
		public static T Play<T>(this T t) where T : Tween { return t; }

		public static bool IsPlaying(this Tween t) { return !t.killed && !t.completed; }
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

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
		{
			return V3(t, duration, () => t.position, v => t.position = v, endValue);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return V3(t, duration, () => t.localScale, v => t.localScale = v, endValue);
		}

		/// <summary>FastBeyond360 turns the full difference (0 to 360 is a turn).</summary>
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
		{
			return V3(t, duration, () => t.eulerAngles, v => t.eulerAngles = v, endValue);
		}

		/// <summary>
		/// Swings the scale by punch and back, vibrato half-swings fading out over the tween; swings
		/// against the punch are scaled by elasticity (0..1).
		/// </summary>
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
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

		/// <summary>Kills the tweens made by shortcuts on this object; answers how many.</summary>
		public static int DOKill(this Component target)
		{
			return DOTween.Kill(target);
		}
	}

	/// <summary>The easing curves, progress 0..1 in and out.</summary>
	static class EaseMath
	{
		internal static float Evaluate(Ease ease, float x)
		{
			switch (ease)
			{
				case Ease.Linear: return x;
				default: return 1 - (1 - x) * (1 - x);   // OutQuad, DOTween's default
			}
		}
	}
}
