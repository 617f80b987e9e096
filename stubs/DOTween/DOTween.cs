// Stand-in for the DOTween library (DG.Tweening): tweens that move their values over time and call
// their callbacks. As in the library, a hidden GameObject kept across scene loads carries a
// MonoBehaviour whose Update advances every live tween by Time.deltaTime; a tween starts (reads its
// start value) on the first update after it was made, and is killed once complete or once its target
// was destroyed (a sequence with any of its tweens' targets).
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutQuad, OutSine }

	public enum LoopType { Restart, Yoyo }

	public enum RotateMode { Fast }

	public static class DOTween
	{
		static readonly List<Tween> live = new List<Tween>();
		static Driver driver;

		public static Sequence Sequence() { return Add(new Sequence()); }

		internal static T Add<T>(T tween) where T : Tween
		{
			if (driver == null)
			{
				GameObject holder = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(holder);
				driver = holder.AddComponent<Driver>();
			}
			live.Add(tween);
			return tween;
		}

		/// <summary>A tween put into a sequence is driven by the sequence from then on.</summary>
		internal static void Nest(Tween tween) { live.Remove(tween); }

		/// <summary>Kills the live tweens made on that target; complete first sends them to their end.</summary>
		internal static int Kill(object target, bool complete)
		{
			int count = 0;
			foreach (Tween tween in live.ToArray())
				if (tween.target == target && !tween.killed)
				{
					if (complete) tween.Seek(tween.fullDuration);
					tween.killed = true;
					count++;
				}
			live.RemoveAll(t => t.killed);
			return count;
		}

		sealed class Driver : MonoBehaviour
		{
			void Update()
			{
				foreach (Tween tween in live.ToArray())
				{
					if (tween.targetGone) tween.killed = true;
					if (!tween.killed) tween.Seek(tween.elapsed + Time.deltaTime);
					if (tween.completed) tween.killed = true;
				}
				live.RemoveAll(t => t.killed);
			}
		}
	}

	/// <summary>Time runs from 0 through the delay, then through duration once per loop; it completes (once) at the end.</summary>
	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease;
		internal TweenCallback onComplete;
		internal bool started, completed, killed;

		/// <summary>Delay plus every loop; endless for infinite loops.</summary>
		internal float fullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

		/// <summary>Moves to a time since the tween began (delay included) and applies the value there.</summary>
		internal void Seek(float time)
		{
			elapsed = time;
			if (time < delay) return;
			if (!started)
			{
				started = true;
				Begin();
			}
			float active = time - delay, progress = 1f;
			int loop = loops < 0 ? 0 : loops - 1;
			bool done = loops >= 0;
			if (duration > 0f && (loops < 0 || active < duration * loops))
			{
				loop = (int)(active / duration);
				progress = active / duration - loop;
				done = false;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1) progress = 1f - progress;
			Apply(loop, Eased(progress));
			if (done && !completed)
			{
				completed = true;
				if (onComplete != null) onComplete();
			}
		}

		float Eased(float p)
		{
			switch (ease)
			{
				case Ease.OutQuad: return p * (2f - p);
				case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
				default: return p;
			}
		}

		/// <summary>Called when the delay is over, before the first Apply.</summary>
		internal virtual void Begin() { }

		/// <summary>True once the object the tween moves was destroyed.</summary>
		internal virtual bool targetGone { get { return target is Object o && o == null; } }

		internal abstract void Apply(int loop, float easedProgress);
	}

	/// <summary>Moves one value from where it is when the tween starts to its end value.</summary>
	public class Tweener : Tween
	{
		readonly Action begin;
		readonly Action<float> set;

		internal Tweener(object target, float duration, Action begin, Action<float> set)
		{
			this.target = target;
			this.duration = duration;
			this.begin = begin;
			this.set = set;
			ease = Ease.OutQuad;
		}

		internal override void Begin() { begin(); }

		internal override void Apply(int loop, float easedProgress) { set(easedProgress); }
	}

	/// <summary>Tweens, intervals and callbacks laid out on one timeline.</summary>
	public class Sequence : Tween
	{
		sealed class Entry
		{
			public float start;
			public Tween tween;
			public TweenCallback callback;
			public bool fired;
		}

		readonly List<Entry> entries = new List<Entry>();
		float lastTweenStart;
		int currentLoop;

		internal Sequence() { ease = Ease.Linear; }

		/// <summary>A sequence dies with the target of any tween in it.</summary>
		internal override bool targetGone { get { return entries.Exists(e => e.tween != null && e.tween.targetGone); } }

		/// <summary>Puts a tween at the end of the timeline.</summary>
		public Sequence Append(Tween tween) { return Insert(duration, tween); }

		/// <summary>Puts a tween at the same time as the tween added before it.</summary>
		public Sequence Join(Tween tween) { return Insert(lastTweenStart, tween); }

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			entries.Add(new Entry { start = duration, callback = callback });
			return this;
		}

		Sequence Insert(float start, Tween tween)
		{
			DOTween.Nest(tween);
			entries.Add(new Entry { start = start, tween = tween });
			lastTweenStart = start;
			duration = Math.Max(duration, start + tween.fullDuration);
			return this;
		}

		internal override void Apply(int loop, float easedProgress)
		{
			if (loop != currentLoop)
			{
				currentLoop = loop;
				foreach (Entry e in entries) e.fired = false;
			}
			float position = easedProgress * duration;
			foreach (Entry e in entries)
			{
				if (e.callback != null)
				{
					if (position >= e.start && !e.fired)
					{
						e.fired = true;
						e.callback();
					}
				}
				else if (position >= e.start || e.tween.started)
					e.tween.Seek(Math.Max(0f, position - e.start));
			}
		}
	}
}
