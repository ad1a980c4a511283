// A stand-in for Unity: drawing, sound and animation keep their data only; nothing is drawn or
// played. The camera turns screen points into rays.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Mesh(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get; set; } = new Material[0];
        [System.NonSerialized] bool _ownMaterial;

        /// <summary>This renderer's own copy of its first material, made on first read.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial)
                {
                    _ownMaterial = true;
                    var copies = sharedMaterials.Length > 0 ? sharedMaterials.ToArray() : new Material[1];
                    copies[0] = copies[0] != null ? new Material(copies[0]) : new Material("Default");
                    sharedMaterials = copies;
                }
                return sharedMaterials[0];
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class AudioSource : Behaviour
    {
        float _volume = 1f;

        public bool mute { get; set; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }

        /// <summary>Host side: how many times it was told to play.</summary>
        public int PlayCount { get; private set; }

        public void Play() => PlayCount++;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public float speed { get; set; } = 1f;

        /// <summary>Host side: whether StartPlayback or Stop was called last.</summary>
        public bool IsPlaying { get; private set; }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public void StartPlayback() => IsPlaying = true;
        public void Stop() => IsPlaying = false;
    }

    public class Animation : Behaviour
    {
        /// <summary>Host side: how many times it was told to play.</summary>
        public int PlayCount { get; private set; }
        public bool isPlaying => PlayCount > 0;

        public bool Play()
        {
            PlayCount++;
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>())
                .FirstOrDefault(c => c != null && c.enabled);

        /// <summary>For an orthographic camera: from the pixel on the camera's plane, along its forward.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float left = rect.x * Screen.width, bottom = rect.y * Screen.height;
            float width = rect.width * Screen.width, height = rect.height * Screen.height;
            float v = ((pos.y - bottom) / height * 2f - 1f) * orthographicSize;
            float u = ((pos.x - left) / width * 2f - 1f) * orthographicSize * width / height;
            return new Ray(transform.position + transform.right * u + transform.up * v, transform.forward);
        }
    }
}
