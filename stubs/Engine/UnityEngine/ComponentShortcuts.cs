// Stand-in of the game engine (UnityEngine): the shortcut properties of Component and GameObject (the first such component, or null).
namespace UnityEngine
{
    public partial class Component
    {
        public Renderer renderer => go?.GetComponent<Renderer>();
        public Collider collider => go?.GetComponent<Collider>();
        public Rigidbody rigidbody => go?.GetComponent<Rigidbody>();
        public AudioSource audio => go?.GetComponent<AudioSource>();
        public Animation animation => go?.GetComponent<Animation>();
        public Camera camera => go?.GetComponent<Camera>();
        public ParticleSystem particleSystem => go?.GetComponent<ParticleSystem>();
    }

    public sealed partial class GameObject
    {
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Animation animation => GetComponent<Animation>();
        public Light light => GetComponent<Light>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
    }
}
