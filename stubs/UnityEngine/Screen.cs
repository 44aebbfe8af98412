// Stand-in for UnityEngine.Screen (Unity engine): a fixed phone-sized portrait screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout { get; set; }
    }
}
