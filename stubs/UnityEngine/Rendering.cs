// Stand-in for Unity's rendering and sound, as data only: Camera, Material, Texture, Mesh,
// MeshFilter, MeshRenderer, ParticleSystem; AudioSource prints "[audio] <clip name>" when it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                    if (g.CompareTag("MainCamera") && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
    }

    public class Texture : Object { }

    public class Mesh : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : default;
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;

        public void Play()
        {
            if (!mute && clip) Console.WriteLine("[audio] " + clip.name);
        }

        /// <summary>
        /// The delay is ignored and the clip plays at once, unlike Unity, which starts it after
        /// delay seconds.
        /// </summary>
        public void PlayDelayed(float delay) => Play();

        /// <summary>
        /// Does nothing here, while Unity's Pause halts playback.
        /// </summary>
        public void Pause() { }
    }
}
