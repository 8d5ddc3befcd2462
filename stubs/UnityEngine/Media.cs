// Stand-in for Unity's render, animation and audio components: Sprite (blank, 100x100), Material,
// Renderer, SpriteRenderer, ParticleSystemRenderer, TextMesh, TextAnchor, Animator and Animation
// (calls are recorded, nothing plays), AudioSource and AudioClip (no audio).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Rect m_Rect = new Rect(0, 0, 100, 100);

        internal Sprite() { }

        internal Sprite(string name) { this.name = name; }

        public Rect rect { get { return m_Rect; } }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8,
    }

    /// <summary>Records the calls made on it; no state machine runs.</summary>
    public class Animator : Behaviour
    {
        internal readonly List<string> m_Calls = new List<string>();

        void Record(string call)
        {
            if (m_Calls.Count >= 50) m_Calls.RemoveAt(0);
            m_Calls.Add(call);
        }

        public void SetTrigger(string name) { Record("SetTrigger " + name); }

        public void SetFloat(string name, float value) { Record("SetFloat " + name + " " + value); }
    }

    public class Animation : Behaviour
    {
        internal readonly List<string> m_Calls = new List<string>();

        public bool Play() { m_Calls.Add("Play"); return true; }

        public bool Play(string animation) { m_Calls.Add("Play " + animation); return true; }
    }

    public class AudioClip : Object
    {
        internal float m_Length;

        public float length { get { return m_Length; } }
    }

    /// <summary>Keeps its settings; Play/Pause/Stop only change a flag.</summary>
    public class AudioSource : Behaviour
    {
        internal bool m_Playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;

        public void Play() { m_Playing = true; }
        public void PlayDelayed(float delay) { m_Playing = true; }
        public void Pause() { m_Playing = false; }
        public void Stop() { m_Playing = false; }
    }
}
