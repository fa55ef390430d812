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

            distances = iTween.Distances(points);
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
            Vector3 now = iTween.PointAt(points, distances, p);
            target.position = now;

            if (lookAt)
            {
                Vector3 direction = iTween.PointAt(points, distances, Mathf.Min(1f, p + lookAhead)) - now;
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
