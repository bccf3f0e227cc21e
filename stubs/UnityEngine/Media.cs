// Stand-in for the Unity engine: animation, rendering, sound and UI images that keep what they are told.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly List<string> triggers = new List<string>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class Animation : Component
    {
        public string playing;

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }
    }

    public class Material
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class SkinnedMeshRenderer : Component
    {
        // Each renderer has its own material, as Unity gives on the first read of .material.
        public Material material = new Material();
    }

    public class AudioClip : Object
    {
        // How many times the clip was played.
        public int plays;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() { if (clip != null) clip.plays++; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) { clip.plays++; }
    }

    public class Sprite : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }
}
