// Stand-in for spine-unity: skeleton components (SkeletonAnimation, SkeletonGraphic) that build a skeleton and an AnimationState from a placeholder SkeletonDataAsset and advance it each frame they are active.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>
    /// Placeholder skeleton data: every animation asked for exists and lasts one second, with no
    /// keyed events; the skeleton has a root bone and the "main_body" and "water_point" bones the
    /// game looks up by name, at the origin.
    /// </summary>
    public class SkeletonDataAsset : UnityEngine.Object
    {
        internal const float ANIMATION_DURATION = 1f;
        internal static readonly SkeletonDataAsset Placeholder = new SkeletonDataAsset();
        static readonly BoneData[] _Bones = MakeBones();
        readonly Dictionary<string, Animation> _Animations = new Dictionary<string, Animation>();

        static BoneData[] MakeBones()
        {
            var root = new BoneData { name = "root" };
            return new[] { root, new BoneData { name = "main_body", parent = root }, new BoneData { name = "water_point", parent = root } };
        }

        internal static SkeletonDataAsset Or(SkeletonDataAsset asset) => asset != null ? asset : Placeholder;

        internal Animation FindAnimation(string name)
        {
            if (!_Animations.TryGetValue(name, out Animation a)) _Animations[name] = a = new Animation(name, ANIMATION_DURATION);
            return a;
        }

        internal Skeleton NewSkeleton(object owner) => new Skeleton(_Bones) { owner = owner };
        internal AnimationState NewState(object owner) => new AnimationState(FindAnimation) { owner = owner };
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        // Built per component (a copied component builds its own).
        [NonSerialized] internal Skeleton _Skeleton;

        internal virtual bool Valid => _Skeleton != null && _Skeleton.owner == this;

        public Skeleton skeleton { get { if (!Valid) Initialize(false); return _Skeleton; } }
        public Skeleton Skeleton => skeleton;

        /// <summary>Builds the skeleton from the data asset; with overwrite it is rebuilt even if there is one.</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (Valid && !overwrite) return;
            _Skeleton = SkeletonDataAsset.Or(skeletonDataAsset).NewSkeleton(this);
        }

        protected virtual void Awake() => Initialize(false);
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public bool loop;
        public float timeScale = 1f;
        [SerializeField] string _animationName;
        [NonSerialized] AnimationState _State;

        internal override bool Valid => base.Valid && _State != null && _State.owner == this;

        /// <summary>Rebuilt by Initialize(true): listeners of the old state are not carried over.</summary>
        public AnimationState state { get { if (!Valid) Initialize(false); return _State; } }
        public AnimationState AnimationState => state;

        /// <summary>The animation on track 0; setting it plays that one (with the current loop flag).</summary>
        public string AnimationName
        {
            get => state.GetCurrent(0)?.animation.name;
            set
            {
                TrackEntry current = state.GetCurrent(0);
                if (_animationName == value && current != null && current.loop == loop) return;
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (Valid && !overwrite) return;
            base.Initialize(true);
            _State = SkeletonDataAsset.Or(skeletonDataAsset).NewState(this);
            if (!string.IsNullOrEmpty(_animationName)) _State.SetAnimation(0, _animationName, loop);
        }

        void Update() => state.Update(Time.deltaTime * timeScale);
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;
        [NonSerialized] Skeleton _Skeleton;
        [NonSerialized] AnimationState _State;

        bool Valid => _Skeleton != null && _Skeleton.owner == this && _State != null && _State.owner == this;

        public Skeleton Skeleton { get { if (!Valid) Initialize(false); return _Skeleton; } set { _Skeleton = value; if (value != null) value.owner = this; } }
        public AnimationState AnimationState { get { if (!Valid) Initialize(false); return _State; } }

        /// <summary>Builds skeleton and state from the data asset and plays startingAnimation if set.</summary>
        public void Initialize(bool overwrite)
        {
            if (Valid && !overwrite) return;
            SkeletonDataAsset data = SkeletonDataAsset.Or(skeletonDataAsset);
            _Skeleton = data.NewSkeleton(this);
            _State = data.NewState(this);
            if (!string.IsNullOrEmpty(startingAnimation)) _State.SetAnimation(0, startingAnimation, startingLoop);
        }

        void Awake() => Initialize(false);
        void Update() => AnimationState.Update(Time.deltaTime);
    }

    /// <summary>Keeps its object on a bone; the placeholder bones do not move, so there is nothing to follow.</summary>
    public class BoneFollower : MonoBehaviour { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false) { }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.r = color.r; skeleton.g = color.g; skeleton.b = color.b; skeleton.a = color.a;
        }
    }
}

// Imported by a src file but nothing in it is used.
namespace Spine.Unity.Examples
{
    // A namespace with no types is not in the compiled assembly; this keeps it there.
    internal static class NamespaceMarker { }
}
