// Replacement for the tween library GameController calls: only TweenFactory.Tween and the linear
// scale function, driven by the engine stand-in's frame loop over game time.
using System;
using System.Collections.Generic;

namespace DigitalRuby.Tween
{
    public static class TweenScaleFunctions
    {
        public static readonly Func<float, float> Linear = t => t;
    }

    public class FloatTween
    {
        public object Key;
        public float Start, End, Duration, Elapsed;
        public float CurrentValue;
        public Func<float, float> Scale;
        public Action<FloatTween> Progress, Completion;
    }

    public static class TweenFactory
    {
        static readonly List<FloatTween> Running = new List<FloatTween>();

        /// <summary>Starts a tween; one still running under the same key is replaced.</summary>
        public static FloatTween Tween(object key, float start, float end, float duration, Func<float, float> scale, Action<FloatTween> progress, Action<FloatTween> completion)
        {
            Running.RemoveAll(t => Equals(t.Key, key));
            var tween = new FloatTween { Key = key, Start = start, End = end, Duration = duration, CurrentValue = start, Scale = scale, Progress = progress, Completion = completion };
            Running.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (FloatTween t in Running.ToArray())
            {
                if (!Running.Contains(t)) continue;
                t.Elapsed += deltaTime;
                float done = Math.Min(1.0f, t.Elapsed / t.Duration);
                t.CurrentValue = t.Start + (t.End - t.Start) * t.Scale(done);
                t.Progress?.Invoke(t);
                if (done < 1.0f) continue;
                Running.Remove(t);
                t.Completion?.Invoke(t);
            }
        }
    }
}
