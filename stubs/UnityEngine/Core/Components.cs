// Stand-in for the Unity engine's plain components: audio, text meshes, sprites, particles,
// the canvas and the smallest Animator that ends in an animation event. No engine, no sound,
// no rendering.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>How many clips it has played.</summary>
        public int playedCount;

        /// <summary>Plays only while enabled.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (enabled && clip != null)
            {
                playedCount++;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
    }

    public class Canvas : Behaviour
    {
    }

    /// <summary>
    /// The animation's one event: eventTime seconds after it goes live it sends eventFunction to
    /// the behaviours of its object (the scene sets both).
    /// </summary>
    public class Animator : Behaviour
    {
        public float eventTime;
        public string eventFunction;
        private float _elapsed;
        private bool _sent;

        private void Update()
        {
            _elapsed += Time.deltaTime;
            if (!_sent && _elapsed >= eventTime)
            {
                _sent = true;
                Engine.SendToObject(gameObject, eventFunction);
            }
        }
    }
}
