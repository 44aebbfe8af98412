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
            // The splash scene's root objects (SplashSceneManager and what it loads) come with a
            // later issue; until then its place holds an empty scene so the game scene keeps the
            // build index 1 that the splash scene loads.
            PlayerLoop.AddScene(Splash, () => { });
            PlayerLoop.AddScene(Game, GameScene.Build);
        }

        /// <summary>Opens the first scene as the player does on launch; serverUrl is the game server's.</summary>
        public static void Open(string serverUrl)
        {
            // Until the splash scene is built, the player does its start-up work and opens the game scene.
            GameScene.SplashStartup(serverUrl);
            PlayerLoop.LoadScene(Game);
        }
    }
}
