// The stand-in for Unity's engine: renderers, materials, sound, effects and the camera, kept as plain state (no renderer, no sound device).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader of that name in this stub, whereas Unity's Shader.Find
        /// returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : name == "_Color" ? Color.white : Color.clear;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material own;

        // One material of its own for each renderer.
        public Material material
        {
            // Unity copies the renderer's shared material on the first read. This stub has no
            // shared material and starts from a fresh one instead, whose color reads white.
            get => own ??= new Material(Shader.Find("Standard"));
            set => own = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        // There is no sound device: it plays nothing.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }

    public class LensFlare : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public static Camera main => Host.FindActive(go => go.tag == "MainCamera" && go.GetComponent<Camera>() is Camera c && c.enabled)?.GetComponent<Camera>();
    }

    // Its particles reach along its forward for startSpeed x startLifetime while it plays and emits (see Physics.Step).
    public class ParticleSystem : Component
    {
        public float emissionRate = 10;
        public bool enableEmission = true;
        public float startSpeed;
        public float startLifetime;

        public bool isPlaying { get; private set; } = true;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

}
