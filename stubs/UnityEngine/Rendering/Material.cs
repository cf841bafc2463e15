// Stand-in for Unity's Material, Shader and Font (UnityEngine): plain; a material keeps the property values it is given.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public bool isSupported => true;
        /// <summary>
        /// Any name gives a new shader in this stub; Unity's Shader.Find returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }
    }

    public class Material : Object
    {
        Dictionary<int, object> values = new Dictionary<int, object>();
        public Shader shader { get; set; }
        Material() { }   // for Instantiate
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var kv in source.values) values[kv.Key] = kv.Value;
        }
        T Get<T>(string name) => values.TryGetValue(Shader.PropertyToID(name), out object v) && v is T t ? t : default(T);
        void Set(string name, object value) => values[Shader.PropertyToID(name)] = value;
        /// <summary>
        /// True only after a value was set for the name; Unity checks the properties the shader
        /// declares.
        /// </summary>
        public bool HasProperty(string name) => values.ContainsKey(Shader.PropertyToID(name));
        public Color color { get => HasProperty("_Color") ? Get<Color>("_Color") : Color.white; set => Set("_Color", value); }
        public Texture mainTexture { get => Get<Texture>("_MainTex"); set => Set("_MainTex", value); }
        public void SetColor(string name, Color value) => Set(name, value);
        public void SetFloat(string name, float value) => Set(name, value);
        public void SetFloat(int id, float value) => values[id] = value;
        public void SetMatrix(string name, Matrix4x4 value) => Set(name, value);
        public void SetTexture(string name, Texture value) => Set(name, value);
        public Texture GetTexture(string name) => Get<Texture>(name);
        public void SetTextureOffset(string name, Vector2 value) => Set(name + "_ST_offset", value);
        public Vector2 GetTextureOffset(string name) => Get<Vector2>(name + "_ST_offset");
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }
}
