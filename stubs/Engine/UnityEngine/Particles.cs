// Stand-in of the game engine (UnityEngine): ParticleSystem, plain (no particles): it keeps its settings and whether it plays.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true, loop = true;
        public float startSize = 1, startSpeed = 5, startLifetime = 5, emissionRate = 10, duration = 5;
        public Color startColor = Color.white;
        public bool enableEmission { get; set; } = true;
        bool playing;
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public bool isPaused => false;
        public int particleCount => 0;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Clear() { }
        public void Simulate(float t) { }
        public void Emit(int count) { }
    }
}
