// Stand-in for the engine's rendering and sound (UnityEngine). Nothing is drawn or heard: renderers,
// materials, lights, particle systems and audio sources keep their values, and each sound played
// writes a line to the log.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Set by the host when it builds the scene.
        /// </summary>
        public Material[] materials = { new Material() };

        public Material material
        {
            get { return materials[0]; }
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public bool enableEmission = true;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;

        public void Play()
        {
            if (clip != null)
                Debug.Log("Sound: " + clip.name + (pitch == 1 ? "" : " at pitch " + pitch));
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}
