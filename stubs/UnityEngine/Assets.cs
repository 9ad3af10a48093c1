// Stand-in for UnityEngine (the Unity engine runtime): the rendering, audio, physics and asset
// types. They keep state only: no pixels are drawn, no sound is played, nothing collides.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            // Any name gives a shader here: it is made on the first request and shared by later
            // calls with the same name. Unity returns null for a shader it cannot find.
            if (!shaders.TryGetValue(name, out Shader shader))
                shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader) => this.shader = shader;

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Shader shader { get; set; }

        /// <summary>
        /// Always true in this stub, whatever the shader. Unity answers true only for properties
        /// that the material's shader declares.
        /// </summary>
        public bool HasProperty(string propertyName) => true;
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
        /// <summary>
        /// Float and vector values are dropped here, while Unity keeps them on the material; only
        /// colours are stored.
        /// </summary>
        public void SetFloat(string propertyName, float value) { }
        public void SetVector(string propertyName, Vector4 vector) { }
    }

    public class Renderer : Component
    {
        [SerializeField] Material assigned;
        bool ownsMaterial;

        // As in Unity, reading `material` gives this renderer its own copy of a shared material
        // (a clone's renderer shares the original's until then).
        public Material material
        {
            get
            {
                if (assigned == null || !ownsMaterial)
                {
                    assigned = assigned == null ? new Material((Shader)null) : new Material(assigned);
                    ownsMaterial = true;
                }
                return assigned;
            }
            set
            {
                assigned = value;
                ownsMaterial = true;
            }
        }
    }

    public class Texture : Object
    {
        protected int pixelWidth;
        protected int pixelHeight;

        public int width => pixelWidth;
        public int height => pixelHeight;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            pixelWidth = width;
            pixelHeight = height;
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        // Nothing reads a texture's pixels back: setting them keeps nothing.
        public void SetPixel(int x, int y, Color color) { }

        public void Apply() { }
    }

    public class Mesh : Object { }

    public class AudioClip : Object
    {
        public int frequency { get; set; } = 44100;
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip currentClip;
        [SerializeField] float currentVolume = 1f;
        [SerializeField] float currentPitch = 1f;
        [SerializeField] bool looping;
        [SerializeField] bool muted;
        [SerializeField] bool playAtStart = true;

        public AudioClip clip { get => currentClip; set => currentClip = value; }
        public float volume { get => currentVolume; set => currentVolume = value; }
        public float pitch { get => currentPitch; set => currentPitch = value; }
        public bool loop { get => looping; set => looping = value; }
        public bool mute { get => muted; set => muted = value; }
        public bool playOnAwake { get => playAtStart; set => playAtStart = value; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, even past the end of a non-looping clip, where Unity's
        /// turns false.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Play(ulong delay) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component { }

    public class Collider : Component
    {
        // Nothing is hit: there is no physics.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 boxCenter;
        [SerializeField] Vector3 boxSize = Vector3.one;

        public Vector3 center { get => boxCenter; set => boxCenter = value; }
        public Vector3 size { get => boxSize; set => boxSize = value; }
        public Vector3 extents { get => boxSize * 0.5f; set => boxSize = value * 2f; }
    }

    public class Camera : Behaviour
    {
        [SerializeField] Color background = Color.black;
        [SerializeField] CameraClearFlags clear = CameraClearFlags.Skybox;

        public Color backgroundColor { get => background; set => background = value; }
        public CameraClearFlags clearFlags { get => clear; set => clear = value; }

        // The first enabled camera on a live object.
        public static Camera main
        {
            get
            {
                // The tag is not checked here: Unity's Camera.main only takes cameras tagged
                // MainCamera.
                foreach (GameObject root in Engine.roots.ToArray())
                {
                    foreach (Camera c in root.GetComponentsInChildren<Camera>())
                    {
                        if (c.enabled)
                            return c;
                    }
                }
                return null;
            }
        }

        public static Camera mainCamera => main;
        public float GetScreenWidth() => Screen.width;
        public float GetScreenHeight() => Screen.height;

        // One world unit per pixel, the screen centre in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + position.x - Screen.width / 2f, p.y + position.y - Screen.height / 2f, p.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), new Vector3(0f, 0f, 1f));
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    // A bundle's bytes hold its name (UTF-8); the host registers how to build its main asset
    // (EngineHost.RegisterBundle). The asset lives outside the scene and gets no callbacks; an
    // Instantiate copies it into the scene.
    public class AssetBundle : Object
    {
        public Object mainAsset { get; private set; }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            // The request is already done when it is returned, whereas Unity's completes on a
            // later frame.
            AssetBundleCreateRequest request = new AssetBundleCreateRequest { isDone = true, progress = 1f };
            string bundleName = Encoding.UTF8.GetString(binary).Trim();
            if (!EngineHost.bundles.TryGetValue(bundleName, out Func<GameObject> build))
            {
                Debug.LogError("AssetBundle '" + bundleName + "' is not registered.");
                return request;
            }
            GameObject asset = null;
            Engine.suspended++;
            Engine.buildingAsset = true;
            try
            {
                asset = build();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
            finally
            {
                Engine.buildingAsset = false;
                Engine.suspended--;
            }
            request.assetBundle = new AssetBundle { name = bundleName, mainAsset = asset };
            return request;
        }

        public bool Contains(string name) => mainAsset != null && mainAsset.name == name;
        public Object Load(string name) => Contains(name) ? mainAsset : null;
        public Object[] LoadAll() => mainAsset != null ? new Object[] { mainAsset } : new Object[0];

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                Engine.Kill(mainAsset);
            Engine.Kill(this);
        }
    }
}
