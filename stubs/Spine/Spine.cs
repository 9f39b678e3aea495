// Stand-in for the skeletal-animation runtime (Spine): skeletons with no art. Every animation lasts
// AnimationState.Duration of track time; each cycle ends with one event named after the animation,
// then Complete; a looping track starts its next cycle, a non-looping one stops.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class SlotData
    {
        public string Name;
        public SlotData(string name) { Name = name; }
    }

    public class Slot
    {
        public float r = 1, g = 1, b = 1, a = 1;
        public Bone bone;
        public SlotData Data;
        public Slot(string name, Bone bone) { Data = new SlotData(name); this.bone = bone; }
        public void SetColor(Color c) { r = c.r; g = c.g; b = c.b; a = c.a; }
    }

    public class Bone
    {
        public string name;
        public Skeleton Skeleton { get; private set; }
        public Bone(string name, Skeleton skeleton) { this.name = name; Skeleton = skeleton; }
        // No art: every bone sits at the skeleton's origin.
        public Vector3 GetWorldPosition(Transform t) { return t.position; }
    }

    public class Skeleton
    {
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
        public readonly List<Slot> Slots = new List<Slot>();
        public bool FlipX;

        // No art holds the slot and bone lists, so a slot or bone exists from the first time it is asked for.
        public Slot FindSlot(string name)
        {
            Slot s = Slots.Find(x => x.Data.Name == name);
            if (s == null) Slots.Add(s = new Slot(name, FindBone("root")));
            return s;
        }
        public Bone FindBone(string name)
        {
            Bone b;
            if (!bones.TryGetValue(name, out b)) bones[name] = b = new Bone(name, this);
            return b;
        }
    }

    public class EventData
    {
        public string name;
        public string Name { get { return name; } }
        public EventData(string name) { this.name = name; }
    }

    public class Event
    {
        public EventData Data;
        public Event(EventData data) { Data = data; }
    }

    public class Animation
    {
        public string Name;
        public Animation(string name) { Name = name; }
    }

    public class TrackEntry
    {
        public int TrackIndex;
        public Animation Animation;
        public bool Loop;
        public float TimeScale = 1;
        public float TrackTime;
        internal int cycles;
        internal bool done;
    }

    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

    public class AnimationState
    {
        public const float Duration = 1f;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public float TimeScale = 1;
        public event EventDelegate Event;
        public event CompleteDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop };
        }
        public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }
        internal void ClearTrack(int trackIndex) { if (trackIndex < tracks.Count) tracks[trackIndex] = null; }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null || e.done) continue;
                e.TrackTime += delta * TimeScale * e.TimeScale;
                // Handlers may set another animation on the track; the replaced one stops there.
                while (!e.done && tracks[i] == e && e.TrackTime >= (e.cycles + 1) * Duration)
                {
                    e.cycles++;
                    if (!e.Loop) e.done = true;
                    if (Event != null) Event(this, i, new Spine.Event(new EventData(e.Animation.Name)));
                    if (Complete != null && tracks[i] == e) Complete(this, i, e.cycles);
                }
            }
        }
    }
}
