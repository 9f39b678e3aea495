// Stand-in for the skeletal-animation runtime's engine components (Spine.Unity): SkeletonAnimation and
// SkeletonGraphic hold a Skeleton and an AnimationState (Spine.cs) that their Update advances by the
// frame's delta times their timeScale.
using Spine;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : Object { }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public bool loop = true; // the game's prefabs play their clips looped
        public float timeScale = 1;
        string _animationName;
        Skeleton _skeleton;
        Spine.AnimationState _state;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }
        public Skeleton skeleton { get { if (_skeleton == null) Initialize(false); return _skeleton; } }
        public Skeleton Skeleton { get { return skeleton; } }
        public Spine.AnimationState state { get { if (_state == null) Initialize(false); return _state; } }
        public Spine.AnimationState AnimationState { get { return state; } }

        // Setting the name that is already playing keeps it running; null or empty clears the track.
        public string AnimationName
        {
            get { TrackEntry e = state.GetCurrent(0); return e == null ? null : e.Animation.Name; }
            set
            {
                if (value == AnimationName) return;
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

        // A fresh skeleton (slot colours white) and state (no handlers), replaying the set animation.
        public void Initialize(bool overwrite)
        {
            if (_skeleton != null && !overwrite) return;
            _skeleton = new Skeleton();
            _state = new Spine.AnimationState();
            if (!string.IsNullOrEmpty(_animationName)) _state.SetAnimation(0, _animationName, loop);
        }

        void Awake() { Initialize(false); }
        void Update() { state.Update(Time.deltaTime * timeScale); }

        // A copy keeps the settings, not the original's skeleton and state.
        internal override void CopyFrom(Component src) { base.CopyFrom(src); _skeleton = null; _state = null; }
    }

    // A UI graphic, so raycastTarget, material and color come from MaskableGraphic.
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1;
        Skeleton _skeleton;
        Spine.AnimationState _state;

        public Skeleton Skeleton { get { if (_skeleton == null) Initialize(false); return _skeleton; } }
        public Spine.AnimationState AnimationState { get { if (_state == null) Initialize(false); return _state; } }

        public void Initialize(bool overwrite)
        {
            if (_skeleton != null && !overwrite) return;
            _skeleton = new Skeleton();
            _state = new Spine.AnimationState();
            if (!string.IsNullOrEmpty(startingAnimation)) _state.SetAnimation(0, startingAnimation, startingLoop);
        }

        void Awake() { Initialize(false); }
        void Update() { AnimationState.Update(Time.deltaTime * timeScale); }

        internal override void CopyFrom(Component src) { base.CopyFrom(src); _skeleton = null; _state = null; }
    }
}
