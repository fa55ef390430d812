// Stand-in for the DOTween tweening plug-in (DG.Tweening): moves transforms along paths over frames.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A path tween on one transform: from where the transform stood, through the points in order
    /// at even speed over the duration. The runner advances it once a frame.
    /// </summary>
    public class Tweener
    {
        private readonly Transform target;
        private readonly Vector3[] points;
        private readonly float[] distances;
        private readonly float duration;
        private float elapsed;
        private bool lookAt;
        private float lookAhead;
        private Quaternion forwardOffset = Quaternion.identity;
        private TweenCallback onComplete;

        internal Tweener(Transform target, Vector3[] path, float duration)
        {
            this.target = target;
            this.duration = duration;

            points = new Vector3[path.Length + 1];
            points[0] = target.position;
            path.CopyTo(points, 1);

            distances = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
            {
                distances[i] = distances[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            }
        }

        internal bool active { get; private set; } = true;

        /// <summary>
        /// Turns the transform on x–z toward the path point lookAhead (a fraction of the path)
        /// ahead of it; forwardDirection is the side of the transform that faces that way.
        /// </summary>
        public Tweener SetLookAt(float lookAhead, Vector3 forwardDirection)
        {
            lookAt = true;
            this.lookAhead = lookAhead;
            Quaternion forward = Quaternion.LookRotation(forwardDirection);
            forwardOffset = new Quaternion(-forward.x, -forward.y, -forward.z, forward.w);
            return this;
        }

        /// <summary>Runs the action once the transform has landed on the last point.</summary>
        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal void Kill()
        {
            active = false;
        }

        internal void Step(float deltaTime)
        {
            if (!active) return;
            if (target == null)
            {
                Kill();
                return;
            }

            elapsed += deltaTime;
            bool done = elapsed >= duration;
            float p = done ? 1f : elapsed / duration;

            Vector3 before = target.position;
            Vector3 now = PointAt(p);
            target.position = now;

            if (lookAt)
            {
                Vector3 direction = PointAt(Mathf.Min(1f, p + lookAhead)) - now;
                direction.y = 0f;
                if (direction.sqrMagnitude < 1e-10f)
                {
                    direction = now - before;
                    direction.y = 0f;
                }
                if (direction.sqrMagnitude >= 1e-10f)
                {
                    target.rotation = Quaternion.LookRotation(direction) * forwardOffset;
                }
            }

            if (done)
            {
                Kill();
                if (onComplete != null) onComplete();
            }
        }

        /// <summary>The point at fraction p of the path's length; at 1 exactly the last point.</summary>
        private Vector3 PointAt(float p)
        {
            int last = points.Length - 1;
            if (p >= 1f) return points[last];

            float total = distances[last];
            if (p <= 0f || total <= 0f) return points[0];

            float d = p * total;
            for (int i = 1; i <= last; i++)
            {
                if (d <= distances[i])
                {
                    float segment = distances[i] - distances[i - 1];
                    float f = segment > 0f ? (d - distances[i - 1]) / segment : 1f;
                    return Vector3.Lerp(points[i - 1], points[i], f);
                }
            }
            return points[last];
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Moves the transform from where it is through the points at even speed over duration seconds.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration)
        {
            Tweener tween = new Tweener(target, path, duration);
            DOTweenRunner.Add(tween);
            return tween;
        }
    }

    public static class DOTween
    {
        /// <summary>Stops every tween where it stands, without completing it; returns how many were stopped.</summary>
        public static int KillAll()
        {
            return DOTweenRunner.KillAll();
        }
    }

    /// <summary>Advances the tweens once a frame; lives on a hidden object kept across scenes.</summary>
    internal class DOTweenRunner : MonoBehaviour
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();
        private static DOTweenRunner runner;

        internal static void Add(Tweener tween)
        {
            if (runner == null)
            {
                GameObject holder = new GameObject("[DOTween]");
                DontDestroyOnLoad(holder);
                runner = holder.AddComponent<DOTweenRunner>();
            }
            tweens.Add(tween);
        }

        internal static int KillAll()
        {
            int count = 0;
            foreach (Tweener tween in tweens)
            {
                if (tween.active) count++;
                tween.Kill();
            }
            tweens.Clear();
            return count;
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tweener tween in tweens.ToArray())
            {
                tween.Step(deltaTime);
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
