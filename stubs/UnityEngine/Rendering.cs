// Stands in for Unity's rendering types: Renderer, MeshRenderer, TrailRenderer, Material, Shader, Texture, Texture2D, RenderTexture and Sprite. Nothing is drawn; values are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        bool on = true;
        Material[] mats = new Material[0];

        public bool enabled
        {
            get { return on; }
            set { on = value; }
        }

        // The first material, made this renderer's own copy on first use (a renderer without one gets a default material).
        public Material material
        {
            get
            {
                if (mats.Length == 0)
                {
                    mats = new Material[1];
                }
                return Own(0);
            }
        }

        // A copy of the array of this renderer's own material copies; setting it assigns the given materials as they are.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < mats.Length; i++)
                {
                    Own(i);
                }
                return (Material[])mats.Clone();
            }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        Material Own(int i)
        {
            var m = mats[i];
            if ((object)m == null || m.owner != this)
            {
                m = m != null ? new Material(m) : new Material { name = "Default-Material" };
                m.name += " (Instance)";
                m.owner = this;
                mats[i] = m;
            }
            return m;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        // Removes the trail's points; there are none to draw here.
        public void Clear()
        {
        }
    }

    public class Material : Object
    {
        internal Renderer owner;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                foreach (var pair in source.values)
                {
                    values[pair.Key] = pair.Value;
                }
            }
        }

        // "_Color"; white until set.
        public Color color
        {
            get { return values.TryGetValue("_Color", out var c) ? (Color)c : Color.white; }
            set { values["_Color"] = value; }
        }

        public Vector2 mainTextureOffset
        {
            get { return values.TryGetValue("_MainTex_ST", out var v) ? (Vector2)v : Vector2.zero; }
            set { values["_MainTex_ST"] = value; }
        }

        public void SetFloat(string name, float value)
        {
            values[name] = value;
        }

        public float GetFloat(string name)
        {
            return values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        }
    }

    public static class Shader
    {
        // A value every material's shader may read; nothing is drawn here.
        public static void SetGlobalVector(string name, Vector4 value)
        {
        }
    }

    // A blank texture is 256x256.
    public class Texture : Object
    {
        public int width { get; set; } = 256;
        public int height { get; set; } = 256;
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // No pixels are loaded: every texel of a texture here is opaque white.
        public Color GetPixel(int x, int y)
        {
            return Color.white;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture()
        {
        }

        // Copies the size of the given texture (a missing one leaves the blank size).
        public RenderTexture(RenderTexture textureToCopy)
        {
            if (textureToCopy != null)
            {
                width = textureToCopy.width;
                height = textureToCopy.height;
            }
        }
    }

    // A blank sprite shows the whole of a blank texture of its own.
    public class Sprite : Object
    {
        Texture2D tex;

        public Texture2D texture
        {
            get { return tex ?? (tex = new Texture2D { name = name }); }
        }

        public Rect textureRect
        {
            get { return new Rect(0f, 0f, texture.width, texture.height); }
        }

        public Vector4 border
        {
            get { return new Vector4(0f, 0f, 0f, 0f); }
        }
    }
}
