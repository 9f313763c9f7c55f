// Stand-in of the game engine (UnityEngine): ParticleSystem, plain (no particles): it keeps its settings and whether it plays.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool loop = true;
        public float startSize = 1, startLifetime = 5, emissionRate = 10, duration = 5;
        public Color startColor = Color.white;
        public bool enableEmission { get; set; } = true;
        bool _playing; float started;
        // A system that does not loop ends its duration and its particles' lifetime after Play.
        bool playing { get => _playing && (loop || Time.time < started + duration + startLifetime); set { _playing = value; started = Time.time; } }
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public void Play(bool withChildren = true) { playing = true; if (withChildren) Children(p => p.playing = true); }
        public void Stop(bool withChildren = true) { playing = false; if (withChildren) Children(p => p.playing = false); }
        public bool IsAlive() => playing;
        void Children(System.Action<ParticleSystem> a) { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p); }
        public void Clear() { }
        public void Simulate(float t) { }
        public void Emit(int count) { }
    }
}
