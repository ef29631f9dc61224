// Stand-in for the Spine runtime (spine-csharp 3.x): skeletons with bones and colour, and an AnimationState whose tracks play placeholder animations in time and raise Complete and End.
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    /// <summary>A list whose backing array is public; here Items holds exactly Count elements.</summary>
    public class ExposedList<T>
    {
        public T[] Items = new T[0];
        public int Count;

        internal void Set(int index, T item)
        {
            if (index >= Count) { Array.Resize(ref Items, index + 1); Count = index + 1; }
            Items[index] = item;
        }
    }

    public class Animation
    {
        public string name;
        public float duration;
        public string Name => name;

        public Animation(string name, float duration) { this.name = name; this.duration = duration; }
    }

    public class EventData
    {
        public string name;
        public string Name => name;
    }

    public class Event
    {
        public EventData data;
        public EventData Data => data;
    }

    public class BoneData
    {
        public string name;
        public BoneData parent;
        public float x, y;
        public string Name => name;
    }

    public class Bone
    {
        public BoneData data;
        public Bone parent;
        public float x, y, worldX, worldY;

        public Bone(BoneData data, Bone parent) { this.data = data; this.parent = parent; SetToSetupPose(); }

        public BoneData Data => data;
        public float X { get => x; set => x = value; }
        public float Y { get => y; set => y = value; }
        public float WorldX => worldX;
        public float WorldY => worldY;

        internal void SetToSetupPose() { x = data.x; y = data.y; UpdateWorld(); }
        internal void UpdateWorld() { worldX = (parent != null ? parent.worldX : 0f) + x; worldY = (parent != null ? parent.worldY : 0f) + y; }
    }

    public class Skeleton
    {
        public ExposedList<Bone> bones = new ExposedList<Bone>();
        public float r = 1f, g = 1f, b = 1f, a = 1f;
        internal object owner;

        public Skeleton(IList<BoneData> boneData)
        {
            var made = new Dictionary<BoneData, Bone>();
            foreach (BoneData d in boneData)
            {
                var bone = new Bone(d, d.parent != null ? made[d.parent] : null);
                made[d] = bone;
                bones.Set(bones.Count, bone);
            }
        }

        public ExposedList<Bone> Bones => bones;
        public float A { get => a; set => a = value; }

        public void SetBonesToSetupPose() { foreach (Bone bone in bones.Items) bone.SetToSetupPose(); }
        // The placeholder skeleton has no slots, so only the bones have a setup pose.
        public void SetSlotsToSetupPose() { }
        public void SetToSetupPose() { SetBonesToSetupPose(); SetSlotsToSetupPose(); }
    }

    public class TrackEntry
    {
        public Animation animation;
        public bool loop;
        public float timeScale = 1f;
        internal int trackIndex;
        internal float trackTime, trackEnd = float.MaxValue, mixDuration, mixTime;
        internal bool ended, completedOnce;

        public Animation Animation => animation;
        public float TimeScale { get => timeScale; set => timeScale = value; }
        // Moving the time back (e.g. to 0) plays the animation again, so it can complete again.
        public float TrackTime { get => trackTime; set { trackTime = value; if (value < animation.duration) completedOnce = false; } }
        public float MixDuration { get => mixDuration; set => mixDuration = value; }
        public float MixTime { get => mixTime; set => mixTime = value; }
        /// <summary>True once the animation has played to its end at least once.</summary>
        public bool IsComplete => trackTime >= animation.duration;

        public override string ToString() => animation == null ? "<none>" : animation.name;
    }

    /// <summary>
    /// Tracks of entries advanced by Update(delta). Complete fires each time an entry reaches the end
    /// of its animation (every loop for a looping one). End fires once per entry: when it is replaced
    /// or cleared, or when a non-looping entry reaches its end (the entry then stays current, held on
    /// its last frame; an empty animation leaves the track empty). Listeners run after the state has
    /// changed, in order, and may set new animations from inside a callback.
    /// </summary>
    public class AnimationState
    {
        internal static readonly Animation EmptyAnimation = new Animation("<empty>", 0f);

        readonly Func<string, Animation> _FindAnimation;
        readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();
        readonly Queue<Action> _Queue = new Queue<Action>();
        bool _Draining;
        internal object owner;

        public float TimeScale { get; set; } = 1f;
        public ExposedList<TrackEntry> Tracks => tracks;

        public event TrackEntryDelegate Complete, End;
        // The placeholder animations have no keyed events, so Event never fires.
        public event TrackEntryEventDelegate Event;

        public AnimationState(Func<string, Animation> findAnimation) { _FindAnimation = findAnimation; }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks.Items[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (string.IsNullOrEmpty(animationName)) throw new ArgumentException("animationName cannot be null or empty.", nameof(animationName));
            return SetEntry(trackIndex, new TrackEntry { animation = _FindAnimation(animationName), loop = loop, trackIndex = trackIndex });
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration) =>
            SetEntry(trackIndex, new TrackEntry { animation = EmptyAnimation, trackIndex = trackIndex, mixDuration = mixDuration, trackEnd = mixDuration });

        TrackEntry SetEntry(int trackIndex, TrackEntry entry)
        {
            TrackEntry old = GetCurrent(trackIndex);
            tracks.Set(trackIndex, entry);
            if (old != null) QueueEnd(old);
            Drain();
            return entry;
        }

        internal void ClearTrack(int trackIndex)
        {
            TrackEntry old = GetCurrent(trackIndex);
            if (old == null) return;
            tracks.Items[trackIndex] = null;
            QueueEnd(old);
            Drain();
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks.Items[i];
                if (e == null) continue;
                float last = e.trackTime;
                e.trackTime += delta * e.timeScale;
                float duration = e.animation.duration;
                if (e.loop && duration > 0f)
                {
                    int laps = (int)(e.trackTime / duration) - (int)(last / duration);
                    for (int n = 0; n < laps; n++) QueueComplete(e);
                }
                else if (!e.completedOnce && e.trackTime >= duration)
                {
                    e.completedOnce = true;
                    QueueComplete(e);
                    if (e.animation != EmptyAnimation && !e.loop) QueueEndIfCurrent(e);
                }
                // An empty animation leaves its track once its mix time is over.
                if (e.trackTime >= e.trackEnd && tracks.Items[i] == e)
                {
                    tracks.Items[i] = null;
                    QueueEnd(e);
                }
            }
            Drain();
        }

        void QueueComplete(TrackEntry e) => _Queue.Enqueue(() => Complete?.Invoke(e));
        void QueueEnd(TrackEntry e)
        {
            if (e.ended) return;
            e.ended = true;
            _Queue.Enqueue(() => End?.Invoke(e));
        }
        // A non-looping entry ends after its Complete listeners, unless they replaced it.
        void QueueEndIfCurrent(TrackEntry e) => _Queue.Enqueue(() =>
        {
            if (e.ended || GetCurrent(e.trackIndex) != e) return;
            e.ended = true;
            End?.Invoke(e);
        });

        void Drain()
        {
            if (_Draining) return;
            _Draining = true;
            while (_Queue.Count > 0)
            {
                // A failing listener is logged, as the engine logs a script's exception; the others still run.
                try { _Queue.Dequeue()(); }
                catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
            }
            _Draining = false;
        }
    }
}
