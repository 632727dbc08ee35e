// Stand-in for the Unity engine (Unity can't run here): renderers, text, sprites, colours, camera
// and sound keep their state only; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }

        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public enum TextAnchor
    {
        UpperLeft,
        MiddleLeft,
        MiddleCenter
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    public class Font : Object
    {
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public int fontSize;
        public float offsetZ;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public Font font;
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot arguments are ignored.
            return new Sprite { name = texture.name, texture = texture };
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Nothing is heard: each play request is recorded by clip name in Played.</summary>
    public class AudioSource : Behaviour
    {
        public static List<string> Played = new List<string>();
        public AudioClip clip;
        public bool loop;

        public void Play()
        {
            if (clip != null)
            {
                Played.Add(clip.name);
            }
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;

        public static Camera main
        {
            get
            {
                // The first camera found on an active object is returned, whether disabled or
                // untagged, unlike Unity, which needs an enabled camera tagged MainCamera.
                Object[] cameras = Object.FindObjectsOfType(typeof(Camera));
                return cameras.Length > 0 ? (Camera)cameras[0] : null;
            }
        }
    }
}
