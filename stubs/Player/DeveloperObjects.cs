// Stand-in for the developer objects of the game's scene files (Unity player), built in code: the
// developer panel of the game scene and the log overlay that the splash scene leaves until the game
// scene is in.
using Assets.Scripts.Developer;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class GameScene
    {
        // The developer panel, shown in development builds (--debug): its buttons step the level
        // (Developer ChangeLevel 1), give money (Gold, Premium, Alternate, Chest) and unlock every
        // hero (UnlockAll); its pause key is the editor's.
        static void DeveloperPanel(GameObject canvas)
        {
            var panel = Child(canvas, "Developer");
            Set(panel.AddComponent<OnlyShowOnDebug>(), "setOnAwake", true);
            panel.AddComponent<LevelChange>();
            panel.AddComponent<DeveloperMonies>();
            panel.AddComponent<HeroDebugging>();
            Set(panel.AddComponent<PauseOnKey>(), "key", KeyCode.P);
        }

        // The log overlay: kept across the load, it shows the log of a development build until the
        // game scene has been in for half a second.
        internal static void LogOverlay()
        {
            var overlay = new GameObject("LogOverlay");
            overlay.SetActive(false);
            overlay.AddComponent<DontDestroyOnLoad>();
            var log = Child(Child(overlay, "Panel"), "Log");
            var printer = log.AddComponent<LogPrinter>();
            Set(printer, "display", log.AddComponent<Text>());
            Set(printer, "maxLines", 20);
            Set(printer, "maxLineLength", 120);
            overlay.SetActive(true);
        }
    }
}
