// Stand-in for Unity's render, animation and audio components: Sprite (blank, 100x100), Material,
// Renderer, SpriteRenderer, ParticleSystemRenderer, TextMesh, TextAnchor, Animator and Animation
// (nothing plays), AudioSource and AudioClip (no audio).
namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Sprite() { }

        internal Sprite(string name) { this.name = name; }

        /// <summary>
        /// Always a 100x100 rect at the origin, whatever the sprite; Unity gives the sprite's real
        /// rectangle.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, 100, 100); } }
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

    /// <summary>No state machine runs.</summary>
    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }

        public void SetFloat(string name, float value) { }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Always reports success; Unity returns false when there is no clip to play.
        /// </summary>
        public bool Play() { return true; }

        public bool Play(string animation) { return true; }
    }

    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    /// <summary>Keeps its settings; Play/Pause/Stop do nothing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;

        public void Play() { }
        public void PlayDelayed(float delay) { }
        public void Pause() { }
        public void Stop() { }
    }
}
