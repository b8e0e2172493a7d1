// Stand-in for the Unity engine's rendering, audio and assets: ParticleSystem, AudioSource,
// AudioClip, Renderer, LineRenderer, Gizmos, TextAsset, Sprite, Camera. Nothing is drawn or
// played; the values are kept.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float playbackSpeed = 1f;
        public bool useAutoRandomSeed = true;

        public void Play() { }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake = true;
        public bool loop;

        public void Play() { }
        /// <summary>
        /// The clip is ignored and nothing sounds; Unity plays it once over whatever this source is
        /// already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
        public override string ToString() { return text; }
    }

    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
    }
}
