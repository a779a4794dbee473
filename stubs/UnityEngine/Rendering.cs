// Stand-in for Unity's camera, renderers, materials, sprites, projector, particles, animator and audio.
// Nothing is drawn or heard: each keeps the state the scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public float orthographicSize = 5;

        internal override void OnAdded() => all.Add(this);
        internal override void OnRemoved() => all.Remove(this);

        public static Camera main => all.FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// The camera is always treated as orthographic, unlike Unity, whose perspective cameras
        /// cast rays that spread from the camera position.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 screen)
        {
            float dx = (screen.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect;
            float dy = (screen.y / Screen.height - 0.5f) * 2 * orthographicSize;
            return new Ray(transform.position + transform.right * dx + transform.up * dy, transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var d = world - transform.position;
            return new Vector3((Vector3.Dot(d, transform.right) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                               (Vector3.Dot(d, transform.up) / (2 * orthographicSize) + 0.5f) * Screen.height,
                               Vector3.Dot(d, transform.forward));
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader in this stub, unlike Unity, which returns null when no
        /// shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { name = shader?.name ?? "Material"; }

        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
        public void SetColor(string property, Color value) => colors[property] = value;
        public Texture GetTexture(string property) => textures.TryGetValue(property, out var t) ? t : null;
        public void SetTexture(string property, Texture value) => textures[property] = value;
    }

    public class Renderer : Component
    {
        [SerializeField] internal Material[] shared = new Material[0];
        bool instanced;
        public bool enabled = true;

        public Material sharedMaterial { get { return shared.FirstOrDefault(); } set { shared = new[] { value }; } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }

        // The first read gives this renderer its own copies, as Unity does.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    shared = shared.Select(m => m == null ? null : new Material(m)).ToArray();
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }

        public Material material
        {
            get { return materials.FirstOrDefault(); }
            set { materials = new[] { value }; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Projector : Behaviour
    {
        public Material material;
        public float orthographicSize = 1;
    }

    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        bool playing;
        bool started;

        public bool isPlaying => started ? playing : playOnAwake;
        public void Play() { started = true; playing = true; }
        public void Stop() { started = true; playing = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        internal static AudioClip FromWav(byte[] data)
        {
            int byteRate = data.Length >= 32 ? BitConverter.ToInt32(data, 28) : 0;
            int dataSize = 0;
            for (int i = 12; i + 8 <= data.Length; i += 8 + BitConverter.ToInt32(data, i + 4))
                if (data[i] == 'd' && data[i + 1] == 'a' && data[i + 2] == 't' && data[i + 3] == 'a') { dataSize = BitConverter.ToInt32(data, i + 4); break; }
            return new AudioClip { length = byteRate > 0 ? (float)dataSize / byteRate : 0 };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public float spatialBlend;
        public bool loop;
        public bool playOnAwake = true;
        float playingUntil = -1;

        public bool isPlaying => loop ? playingUntil >= 0 : Time.time < playingUntil;
        public AudioClip LastPlayed { get; private set; }

        public void Play()
        {
            LastPlayed = clip;
            playingUntil = Time.time + (clip == null ? 0 : clip.length);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
        {
            LastPlayed = oneShot;
            playingUntil = Math.Max(playingUntil, Time.time + (oneShot == null ? 0 : oneShot.length));
        }

        public void Stop() => playingUntil = -1;
    }
}
