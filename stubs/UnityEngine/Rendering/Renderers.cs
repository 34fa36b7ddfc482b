// Stand-in for Unity's renderers, Material, Shader and Gizmos: nothing is drawn headless; renderers keep their
// sprite/colour/size and give world bounds; material properties set go nowhere.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>World-space box; a renderer without a sprite is a point at its position.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        Sprite spriteField;

        public Color color { get; set; } = Color.white;
        /// <summary>Drawn size in local units; setting the sprite resets it to the sprite's size.</summary>
        public Vector2 size { get; set; }

        public Sprite sprite
        {
            get => spriteField;
            set
            {
                spriteField = value;
                if (value != null) size = new Vector2(value.rect.width, value.rect.height) / value.pixelsPerUnit;
            }
        }

        /// <summary>The axis-aligned box around the scaled, rotated size, centred on the position.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
                double a = transform.eulerAngles.z * Math.PI / 180;
                float cos = (float)Math.Abs(Math.Cos(a)), sin = (float)Math.Abs(Math.Sin(a));
                return new Bounds(transform.position, new Vector3(w * cos + h * sin, w * sin + h * cos, 0f));
            }
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) => this.shader = shader;

        public Shader shader { get; set; }

        public void SetColor(string property, Color value) { }
        public void SetFloat(string property, float value) { }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>Headless, every shader counts as supported.</summary>
        public bool isSupported => true;

        /// <summary>One shader per name, made on first request.</summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public static class Gizmos
    {
        /// <summary>Gizmos are editor scene-view drawings: headless there is no view to draw in.</summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
