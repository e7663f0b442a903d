// Stand-in for Unity's rendering, audio and animation components: they record their state; nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Blank placeholder art: a name and a size in world units.</summary>
    public sealed class Sprite : Object
    {
        public Vector2 size { get; }
        public Sprite(string name, Vector2 size) { this.name = name; this.size = size; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, size); } }
    }

    public sealed class Material : Object
    {
        public Color color = Color.white;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool ownMaterial;
        public int sortingOrder;
        /// <summary>As in Unity, the first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial) { sharedMaterial = sharedMaterial == null ? new Material("Default") : new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public override Bounds bounds
        {
            get
            {
                Vector2 s = sprite == null ? Vector2.zero : sprite.size;
                Vector3 l = transform.lossyScale;
                // These bounds ignore the transform's rotation, while Unity's renderer bounds
                // enclose the rotated sprite.
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x * l.x), Math.Abs(s.y * l.y), 0));
            }
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time = 1f;
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class ParticleSystem : Component
    {
        public float startSpeed = 5f;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    /// <summary>Records triggers and bools; no animation runs.</summary>
    public sealed class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode;
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string lastTrigger { get; private set; }
        /// <summary>
        /// Only the latest trigger is remembered, so a second SetTrigger replaces the first,
        /// whereas Unity keeps each trigger parameter set on its own until a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { lastTrigger = name; }
        public void ResetTrigger(string name) { if (lastTrigger == name) lastTrigger = null; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool b) && b; }
    }

    /// <summary>Records the clip, volume and what was played.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }
        public AudioClip lastPlayed { get; private set; }
        public void Play() { isPlaying = clip != null; lastPlayed = clip; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        /// <summary>
        /// A one-shot only records the clip: isPlaying is left unchanged and volumeScale is
        /// ignored, whereas in Unity isPlaying reports true while a one-shot sound plays.
        /// </summary>
        public void PlayOneShot(AudioClip c) { lastPlayed = c; }
        public void PlayOneShot(AudioClip c, float volumeScale) { lastPlayed = c; }
    }
}
