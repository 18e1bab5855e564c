// Stand-in for the Spine runtime (Spine, Spine.Unity), written from its callers in src: not that runtime.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string Name { get; internal set; }
    }

    public class TrackEntry
    {
        public string Name { get; internal set; }
        public bool Loop { get; internal set; }
        public Animation Animation { get { return new Animation { Name = Name }; } }
        internal float Delay;
        internal int Completed;
        public float TrackTime { get; set; }
        public float AnimationStart { get { return 0f; } }
        public float AnimationEnd { get { return AnimationState.Durations.TryGetValue(Name, out var d) ? d : 1f; } }
    }

    public class EventData
    {
        public string Name { get; internal set; }
    }

    /// <summary>A key of an animation's timeline (as the host part fires it).</summary>
    public class Event
    {
        public EventData Data { get; }
        public string stringValue;
        public float floatValue;
        public Event(string name) { Data = new EventData { Name = name }; }
    }

    /// <summary>
    /// Plays each track's animations in order on the frame clock; an animation lasts what the host
    /// part gave it in Durations (one second otherwise) and a looping one holds its track.
    /// </summary>
    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> _current = new Dictionary<int, TrackEntry>();
        private readonly Dictionary<int, Queue<TrackEntry>> _queued = new Dictionary<int, Queue<TrackEntry>>();

        /// <summary>Host part: the length of each animation of the skeleton, by name.</summary>
        public static readonly Dictionary<string, float> Durations = new Dictionary<string, float>();

        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        /// <summary>Start as an animation begins on its track, Complete at each end of it (each loop), End when it is replaced.</summary>
        public event TrackEntryDelegate Start, Complete, End;
        public event TrackEntryEventDelegate Event;

        internal float TimeScale = 1f;

        internal AnimationState() { Engine.Ticked += (dt, unscaled) => Update(dt * TimeScale); }

        /// <summary>The entry playing on the track; a finished animation stays there until the track is cleared.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            return _current.TryGetValue(trackIndex, out var entry) ? entry : null;
        }

        public void ClearTrack(int trackIndex)
        {
            _current.Remove(trackIndex);
            _queued.Remove(trackIndex);
        }

        /// <summary>Host part: the animation playing on track 0 fires the event.</summary>
        public void Fire(Event e)
        {
            if (Event != null && _current.TryGetValue(0, out var entry)) Event(entry, e);
        }

        private void Replace(int trackIndex, TrackEntry entry)
        {
            if (_current.TryGetValue(trackIndex, out var old) && End != null) End(old);
            _current[trackIndex] = entry;
            Start?.Invoke(entry);
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Name = animationName, Loop = loop };
            _queued.Remove(trackIndex);
            Replace(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { Name = animationName, Loop = loop, Delay = delay };
            if (!_current.ContainsKey(trackIndex)) { Replace(trackIndex, entry); return entry; }
            if (!_queued.TryGetValue(trackIndex, out var queue)) _queued[trackIndex] = queue = new Queue<TrackEntry>();
            queue.Enqueue(entry);
            return entry;
        }

        private void Update(float deltaTime)
        {
            foreach (var track in new List<int>(_current.Keys))
            {
                var entry = _current[track];
                entry.TrackTime += deltaTime;
                float length = entry.AnimationEnd;
                if (entry.TrackTime >= length * (entry.Completed + 1) && (entry.Loop || entry.Completed == 0))
                {
                    entry.Completed++;
                    if (Complete != null) Complete(entry);
                }
                if (!_queued.TryGetValue(track, out var queue) || queue.Count == 0) continue;
                var next = queue.Peek();
                // A queued animation with a delay of 0 or less starts when the current one ends.
                float startAt = next.Delay > 0 ? next.Delay : length;
                if (entry.TrackTime >= startAt) Replace(track, queue.Dequeue());
            }
        }
    }
}

namespace Spine.Unity
{
    /// <summary>A skeleton drawn as UI: a Graphic with its colour, its skeleton and its animation state.</summary>
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        private Spine.AnimationState _state;
        private readonly Spine.Skeleton _skeleton = new Spine.Skeleton();
        public Spine.AnimationState AnimationState { get { return _state ?? (_state = new Spine.AnimationState()); } }
        public float timeScale { get { return AnimationState.TimeScale; } set { AnimationState.TimeScale = value; } }
        public Spine.Skeleton Skeleton { get { return _skeleton; } }
    }
}
