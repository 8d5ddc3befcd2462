// Stand-in for DOTween's tween types (DG.Tweening.Tween, Tweener, TweenCallback). Tweens run on
// the engine stand-in's simulated clock: Engine.TweenStep advances them once a frame, and
// Engine.PendingChecks keeps the engine busy while any is running. A tween waits out its delay,
// takes its start value, moves linearly to its end value over its duration, sets the end value
// and then runs its OnComplete. A tween whose target was destroyed is dropped without OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float delay;
        internal TweenCallback onComplete;

        /// <summary>Advances by dt; true when the tween is over (finished or dropped).</summary>
        internal abstract bool Advance(float dt, out bool finished);
    }

    /// <summary>A tween of a Transform's Vector3 value (position or localPosition).</summary>
    public class Tweener : Tween
    {
        readonly Transform target;
        readonly float duration;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Func<Vector3, Vector3> endFromStart;
        float elapsed;
        bool started;
        Vector3 start;
        Vector3 end;

        internal Tweener(Transform target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3> endFromStart)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.endFromStart = endFromStart;
            TweenRunner.Add(this);
        }

        internal override bool Advance(float dt, out bool finished)
        {
            finished = false;
            if (target == null)
                return true;
            elapsed += dt;
            if (elapsed < delay)
                return false;
            if (!started)
            {
                started = true;
                start = getter();
                end = endFromStart(start);
            }
            float p = duration > 0f ? Math.Min(1f, (elapsed - delay) / duration) : 1f;
            setter(new Vector3(start.x + (end.x - start.x) * p, start.y + (end.y - start.y) * p, start.z + (end.z - start.z) * p));
            finished = p >= 1f;
            return finished;
        }
    }

    /// <summary>The running tweens, driven by the engine's frame loop.</summary>
    static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenRunner()
        {
            Engine.TweenStep += Step;
            Engine.PendingChecks.Add(() => tweens.Count > 0);
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        static void Step(float dt)
        {
            // Tweens made during this step (e.g. in an OnComplete) start in the next frame.
            foreach (Tween tween in tweens.ToArray())
            {
                bool finished = false;
                bool over = true;
                try
                {
                    over = tween.Advance(dt, out finished);
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
                if (!over)
                    continue;
                tweens.Remove(tween);
                if (finished)
                    Engine.Call(() => tween.onComplete?.Invoke());
            }
        }
    }
}
