// Stand-in for the Unity engine: camera, assets, drawing (recorded in Engine.Drawn), gizmos, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float _aspect = -1f;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        internal float fieldOfView = 60f;
        internal float nearClipPlane = 0.3f;
        internal float depth;

        /// <summary>Width over height: the screen's unless set.</summary>
        public float aspect
        {
            get { return _aspect > 0f ? _aspect : (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        /// <summary>A ray from the camera through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            Transform t = transform;
            if (orthographic)
            {
                Vector3 origin = t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize)
                    + t.forward * nearClipPlane;
                return new Ray(origin, t.forward);
            }
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = t.forward + t.right * (nx * tanHalf * aspect) + t.up * (ny * tanHalf);
            // The perspective ray starts at the camera's position here. Unity's ScreenPointToRay
            // starts it on the near clip plane, as the orthographic branch above does, so the two
            // origins differ by a short way along the ray.
            return new Ray(t.position, dir);
        }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        internal WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name { get; set; }
        internal AnimationClip clip;
        public float length { get { return clip == null ? 0f : clip.length; } }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float weight { get; set; }
        public bool enabled { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal AnimationState Copy()
        {
            AnimationState s = (AnimationState)MemberwiseClone();
            return s;
        }
    }

    /// <summary>
    /// Named states, each over a clip; a playing state's time advances each frame. A prefab line names
    /// the clips with `clips=name[:length];...` (length in seconds, 1 if not given).
    /// </summary>
    public class Animation : Behaviour
    {
        private List<AnimationState> _states = new List<AnimationState>();

        /// <summary>The engine's own part: the clips this Animation holds, as "name[:length]".</summary>
        public string[] clips
        {
            get
            {
                string[] r = new string[_states.Count];
                for (int i = 0; i < r.Length; i++)
                    r[i] = _states[i].name + ":" + _states[i].length.ToString(System.Globalization.CultureInfo.InvariantCulture);
                return r;
            }
            set
            {
                _states.Clear();
                foreach (string entry in value ?? new string[0])
                {
                    string e = entry.Trim();
                    if (e.Length == 0) continue;
                    AnimationClip c = new AnimationClip();
                    int colon = e.IndexOf(':');
                    c.name = colon < 0 ? e : e.Substring(0, colon);
                    if (colon >= 0) c.length = float.Parse(e.Substring(colon + 1), System.Globalization.CultureInfo.InvariantCulture);
                    AddClip(c, c.name);
                }
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                foreach (AnimationState s in _states)
                    if (s.name == name) return s;
                return null;
            }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s == null ? null : s.clip;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("AddClip: the clip is null");
                return;
            }
            AnimationState s = this[newName];
            if (s == null)
            {
                s = new AnimationState { name = newName };
                _states.Add(s);
            }
            s.clip = clip;
            s.wrapMode = clip.wrapMode;
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        /// <summary>Plays a state, stopping the others of its layer.</summary>
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in _states)
                if (o != s && o.layer == s.layer && o.enabled) StopState(o);
            s.enabled = true;
            s.weight = 1f;
            return true;
        }

        /// <summary>Fades a state in; the others of its layer are out at once (no blending here).</summary>
        public void CrossFade(string name) { Play(name); }

        public void Stop()
        {
            foreach (AnimationState s in _states) StopState(s);
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) StopState(s);
        }

        private static void StopState(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
            s.weight = 0f;
        }

        // Time of the playing states; Once/Clamp/Default stop at the clip's end, the others go on.
        internal void Advance(float dt)
        {
            foreach (AnimationState s in _states)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                WrapMode w = s.wrapMode;
                if ((w == WrapMode.Once || w == WrapMode.Default) && s.length > 0f && s.time >= s.length)
                    StopState(s);
            }
        }

        internal override void CopyEngineState(Component source, Dictionary<object, object> map)
        {
            Animation src = (Animation)source;
            List<AnimationState> copies = new List<AnimationState>();
            foreach (AnimationState s in src._states) copies.Add(s.Copy());
            _states = copies;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>A blank placeholder image: a size and a name, no pixels.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public void SetTexture(string propertyName, Texture texture) { _textures[propertyName] = texture; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() { return text; }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>Plays nothing aloud; keeps what it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        internal readonly List<AudioClip> oneShots = new List<AudioClip>();
        internal bool playing;

        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
        public void Stop() { playing = false; }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { Engine.drawing.Add("label \"" + text + "\""); }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture)
        {
            Engine.drawing.Add("texture " + (texture == null ? "null" : texture.name));
        }
    }

    /// <summary>Editor drawing: nothing is shown.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}

// Present but empty to the game: a namespace exists in an assembly only through a type in it.
namespace UnityEngine.SocialPlatforms
{
    internal static class Namespace { }
}
