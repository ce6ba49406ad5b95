// Stand-in for the Unity engine: assets and the built-in components. There is no sound, animation,
// physics or drawing: each keeps its state and does nothing more.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A placeholder sprite is one world unit square.</summary>
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        /// <summary>The last trigger set.</summary>
        public string trigger { get; private set; }

        public void SetTrigger(string name) { trigger = name; }
        public void SetInteger(string name, int value) { integers[name] = value; }
        public int GetInteger(string name) { return integers.TryGetValue(name, out int v) ? v : 0; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 force { get; private set; }
        public void AddForce(Vector2 f) { force += f; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>The sprite's unit square scaled by the transform.</summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(new Vector3(1, 1, 0), transform.lossyScale)); }
        }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }
}
