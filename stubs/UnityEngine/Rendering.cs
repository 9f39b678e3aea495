// Stand-in for the engine's cameras, renderers, particles, animators, audio sources and immediate GUI
// (UnityEngine): nothing is drawn or heard; they keep the state the scripts set, and the camera does real orthographic maths.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>Width over height, from the screen.</summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>Orthographic, looking along +z: (0,0) bottom left and (1,1) top right of the view; z is the depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize * 2f, w = h * aspect;
            return new Vector3((p.x - c.x) / w + 0.5f, (p.y - c.y) / h + 0.5f, p.z - c.z);
        }
    }

    public class Renderer : Component
    {
        Material mat;
        bool ownMaterial;
        public bool enabled = true;
        public int sortingOrder;
        /// <summary>This renderer's own material, copied from the shared one on first use, as the engine does.</summary>
        public Material material
        {
            get
            {
                if (mat == null) { mat = new Material { name = name }; ownMaterial = true; }
                if (!ownMaterial) { mat = new Material(mat); ownMaterial = true; }
                return mat;
            }
            set { mat = value; ownMaterial = true; }
        }
        internal override void CopyFrom(Component src) { base.CopyFrom(src); ownMaterial = false; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        Sprite _sprite;
        public Color color = Color.white;
        /// <summary>Placeholder content shows a blank sprite where the art would be.</summary>
        public Sprite sprite
        {
            get { if (ReferenceEquals(_sprite, null) && gameObject.isPlaceholder) _sprite = Sprite.Blank(name); return _sprite; }
            set { _sprite = value; }
        }
    }

    public class ParticleSystemRenderer : Renderer { }

    /// <summary>Plays from when it is made (or cloned) for a fixed short time of game time.</summary>
    public class ParticleSystem : Component
    {
        float started = Time.time;
        public float duration = 1f;
        public Color startColor = Color.white;
        public bool IsAlive() { return Time.time < started + duration; }
        internal override void CopyFrom(Component src) { base.CopyFrom(src); started = Time.time; }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    /// <summary>The clips an animator plays: none for placeholder content unless a test adds some.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    /// <summary>Nothing is animated here: the parameters the scripts set are kept.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly HashSet<string> triggers = new HashSet<string>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    /// <summary>No sound device: a clip "plays" for its length in game time, a looping one until stopped.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        float playingUntil = float.NegativeInfinity, oneShotUntil = float.NegativeInfinity;
        public bool isPlaying { get { return Time.time < playingUntil || Time.time < oneShotUntil; } }
        public void Play() { playingUntil = clip == null ? float.NegativeInfinity : loop ? float.PositiveInfinity : Time.time + clip.length; }
        public void Stop() { playingUntil = oneShotUntil = float.NegativeInfinity; }
        public void PlayOneShot(AudioClip c) { if (c != null) oneShotUntil = Math.Max(oneShotUntil, Time.time + c.length); }
    }

    /// <summary>Nothing is drawn: the calls do nothing.</summary>
    public static class GUILayout
    {
        public static void Label(string text) { }
    }
}
