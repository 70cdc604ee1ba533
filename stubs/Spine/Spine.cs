// Stand-in for the Spine runtime: skeleton data, animation state, track entries and events, played in simulated time.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class EventData
    {
        public string Name { get; internal set; }
    }

    public class Event
    {
        public EventData Data { get; internal set; }
    }

    public class AnimationData
    {
        public float duration = 1;
        public Dictionary<string, float> events = new Dictionary<string, float>();
    }

    /// <summary>How long each animation lasts and which events it fires when.</summary>
    public class SkeletonData
    {
        public Dictionary<string, AnimationData> animations = new Dictionary<string, AnimationData>();

        internal AnimationData Find(string name)
        {
            // An unknown name gives a one-second animation with no events here; the Spine
            // runtime's SetAnimation throws for an animation name the skeleton data lacks.
            return animations.TryGetValue(name, out AnimationData a) ? a : new AnimationData();
        }
    }

    public class TrackEntry
    {
        internal readonly string animation;
        internal readonly AnimationData data;
        internal bool loop, cleared, complete;
        internal float time;

        internal TrackEntry(string animation, AnimationData data, bool loop)
        {
            this.animation = animation;
            this.data = data;
            this.loop = loop;
        }

        /// <summary>True once the entry reached the end of its animation at least once.</summary>
        public bool IsComplete { get { return complete; } }

        public override string ToString() { return animation; }
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class AnimationState
    {
        readonly SkeletonData data;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public event TrackEntryEventDelegate Event;
        public event TrackEntryDelegate Complete;

        public AnimationState(SkeletonData data) { this.data = data ?? new SkeletonData(); }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (tracks.TryGetValue(trackIndex, out TrackEntry old)) old.cleared = true;
            TrackEntry entry = new TrackEntry(animationName, data.Find(animationName), loop);
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (tracks.TryGetValue(trackIndex, out TrackEntry old)) old.cleared = true;
            tracks.Remove(trackIndex);
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null;
        }

        /// <summary>Advances every track: events whose time has passed fire, then Complete at each end.</summary>
        public void Update(float delta)
        {
            // Events fire during Update in this stub; in the Spine runtime, timeline events fire
            // when the state is applied to a skeleton.
            foreach (TrackEntry entry in new List<TrackEntry>(tracks.Values))
            {
                if (entry.cleared || (entry.complete && !entry.loop)) continue;
                float duration = Math.Max(entry.data.duration, 0.01f);
                float before = entry.time;
                entry.time += delta;
                foreach (KeyValuePair<string, float> ev in entry.data.events)
                {
                    if (entry.cleared) break;
                    if (ev.Value >= before && ev.Value < entry.time)
                        Event?.Invoke(entry, new Event { Data = new EventData { Name = ev.Key } });
                }
                if (entry.cleared || entry.time < duration) continue;
                entry.complete = true;
                if (entry.loop) entry.time -= duration;
                Complete?.Invoke(entry);
            }
        }
    }

    public class Skeleton
    {
        readonly Dictionary<string, string> attachments = new Dictionary<string, string>();

        public bool FlipX { get; set; }

        public void SetAttachment(string slotName, string attachmentName) { attachments[slotName] = attachmentName; }

        /// <summary>The attachment last set in a slot, or null.</summary>
        public string Attachment(string slotName)
        {
            return attachments.TryGetValue(slotName, out string a) ? a : null;
        }
    }
}
