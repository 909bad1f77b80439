// Stand-in for the Unity engine: materials, shaders, renderers, sprites, sound and the UI components.
// Nothing is drawn; a host reads the state back, and sounds print what plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
        static readonly List<string> _properties = new List<string>();

        /// <summary>
        /// Unity's Shader.Find gives null for an unknown name; this stub creates and caches a
        /// shader for any name, so a lookup never fails.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!_shaders.TryGetValue(name, out Shader shader))
            {
                _shaders[name] = shader = new Shader { name = name };
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            if (!_properties.Contains(name))
            {
                _properties.Add(name);
            }
            return _properties.IndexOf(name);
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        public void SetColor(int nameID, Color value) { _colors[nameID] = value; }
        public Color GetColor(int nameID) { return _colors.TryGetValue(nameID, out Color value) ? value : new Color(0f, 0f, 0f, 0f); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// In Unity, reading renderer.material clones the material for that renderer; here it is a
        /// plain field and is never copied.
        /// </summary>
        public Material material;
        readonly MaterialPropertyBlock _block = new MaterialPropertyBlock();

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _block._colors.Clear();
            foreach (KeyValuePair<int, Color> pair in properties._colors)
            {
                _block._colors[pair.Key] = pair.Value;
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest._colors.Clear();
            foreach (KeyValuePair<int, Color> pair in _block._colors)
            {
                dest._colors[pair.Key] = pair.Value;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            EngineHost.Out.WriteLine("[sound] play " + clip);
        }

        public void Stop()
        {
            isPlaying = false;
            EngineHost.Out.WriteLine("[sound] stop " + clip);
        }

        public void PlayOneShot(AudioClip clip) { EngineHost.Out.WriteLine("[sound] one shot " + clip); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
    }
}
