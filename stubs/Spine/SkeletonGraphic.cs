// Stand-in for the Spine runtime's UI renderer (SkeletonGraphic) and its AnimationState: no
// skeleton is drawn; track 0's current and queued animations are recorded, and a queued one
// becomes current once its delay (seconds after the previous one started, scaled by TimeScale)
// has passed.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
    }

    public class TrackEntry
    {
        public string AnimationName { get; internal set; }
        public bool Loop { get; internal set; }
        public float Delay { get; internal set; }
    }

    public class AnimationState
    {
        private readonly Queue<TrackEntry> _queue = new Queue<TrackEntry>();
        private float _trackTime;

        public float TimeScale = 1f;
        public TrackEntry Current { get; private set; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            _queue.Clear();
            _trackTime = 0f;
            Current = new TrackEntry { AnimationName = animationName, Loop = loop };
            return Current;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry { AnimationName = animationName, Loop = loop, Delay = System.Math.Max(0f, delay) };
            if (Current == null)
                Current = entry;
            else
                _queue.Enqueue(entry);
            return entry;
        }

        public bool Apply(Skeleton skeleton)
        {
            return Current != null;
        }

        internal void Update(float deltaTime)
        {
            _trackTime += deltaTime * TimeScale;
            while (_queue.Count > 0 && _trackTime >= _queue.Peek().Delay)
            {
                _trackTime -= _queue.Peek().Delay;
                Current = _queue.Dequeue();
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        private readonly Spine.AnimationState _state = new Spine.AnimationState();
        private readonly Spine.Skeleton _skeleton = new Spine.Skeleton();

        public Spine.AnimationState AnimationState { get { return _state; } }
        public Spine.Skeleton Skeleton { get { return _skeleton; } }

        /// <summary>The current animation on track 0, or null; for the host's screen dump.</summary>
        public string CurrentAnimationName { get { return _state.Current == null ? null : _state.Current.AnimationName; } }

        private void Update()
        {
            _state.Update(Time.deltaTime);
        }
    }
}
