using System.IO;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Hands the screenshot written to persistentDataPath/m_screenshot_name.jpg to the platform's
    /// share sheet, which opens the file's location.
    /// </summary>
    public class ShareSheetManager : MonoBehaviour
    {
        public string m_screenshot_name = "screenshot";

        public void showShareSheet()
        {
            string path = Path.Combine(Application.persistentDataPath, m_screenshot_name + ".jpg");
            if (!File.Exists(path))
            {
                Debug.LogError("Nothing to share: " + path + " is missing");
                return;
            }
            Application.OpenURL("file://" + path);
        }
    }
}
