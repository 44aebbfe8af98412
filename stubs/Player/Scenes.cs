// Stand-in for the Unity player's scene list (the build settings): the game's scenes, registered with
// the stand-in engine in build order, each built in code as its scene file would hold it.
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        public const string Splash = "Splash";
        public const string Game = "Game";

        static bool s_Registered;

        /// <summary>Registers the scenes in build order: the splash scene (0), then the game scene (1).</summary>
        public static void Register()
        {
            if (s_Registered)
                return;
            s_Registered = true;
            PlayerLoop.AddScene(Splash, SplashScene.Build);
            PlayerLoop.AddScene(Game, () =>
            {
                GameScene.Build();
                SplashScene.ServerParts();
            });
        }

        /// <summary>Opens the first scene as the player does on launch; serverUrl is the game server's.</summary>
        public static void Open(string serverUrl)
        {
            // The splash scene sets up the game and, in its first frame, loads the game scene.
            SplashScene.ServerUrl = serverUrl;
            PlayerLoop.LoadScene(Splash);
            PlayerLoop.RunFrame();
        }
    }
}
