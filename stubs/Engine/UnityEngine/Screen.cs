// Stand-in of the game engine (UnityEngine): Screen, plain values of a window that is never shown.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;
        public static bool lockCursor { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        /// <summary>
        /// Applies at once, unlike Unity, which switches resolution when the frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void Reset() { SetResolution(1280, 720, false); showCursor = true; lockCursor = false; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }
}
