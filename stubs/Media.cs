// Plain stand-in for Unity's rendering, particle and audio components: nothing is drawn or heard;
// the values the scripts set are kept so that the host can show them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object { }

    public class Texture : Object { }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.clear;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material instance;

        /// <summary>
        /// The first access makes a new, empty Material that takes the renderer's name, unlike
        /// Unity, which copies the renderer's shared material and adds " (Instance)" to its name.
        /// </summary>
        public Material material => instance ??= new Material { name = name };

        // meshes are unit cubes: the bounds follow the transform's position and scale
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Camera : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool playOnAwake = true, enableEmission = true;
        public float duration = 5f;
        public int maxParticles = 1000;
        public Color startColor = Color.white;
        [NonSerialized] bool playing;
        [NonSerialized] Particle[] particles = new Particle[0];

        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;

        public int GetParticles(Particle[] into)
        {
            int n = Math.Min(into.Length, particles.Length);
            Array.Copy(particles, into, n);
            return n;
        }

        public void SetParticles(Particle[] from, int size) => particles = from[..Math.Min(size, from.Length)];

        internal override void Activated() { if (playOnAwake) playing = true; }
        internal override void Deactivated() => playing = false;

        public struct Particle
        {
            public Vector3 position;
            public Color color;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] bool playing;
        [NonSerialized] double startedAt;

        // audio runs on unscaled time; a clip that is not looping ends after its length
        public bool isPlaying => playing && clip != null && (loop || Time.unscaledNow - startedAt < clip.length);

        // the playback position in seconds
        public float time => isPlaying ? (float)((Time.unscaledNow - startedAt) % clip.length) : 0f;

        public void Play() { playing = true; startedAt = Time.unscaledNow; }
        public void Stop() => playing = false;

        internal override void Deactivated() => playing = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true is returned, unlike Unity, which returns false for a
        /// parameter that the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
