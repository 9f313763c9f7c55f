// Stand-in of the game engine (UnityEngine): physics queries. Placeholder until written.
namespace UnityEngine
{
    public static class Physics
    {
        // Called by the frame loop after each FixedUpdate pass.
        public static void Simulate(float step) { }
    }
}
