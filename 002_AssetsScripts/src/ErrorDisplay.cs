/*
 * Shows Unity error, assert and exception log messages in an on-screen text box, only in
 * development builds outside the editor. Awake hooks MessageRecieved to the application log; each
 * accepted message opens the panel, locks scrolling and is appended with a shortened stack trace.
 * Once maxMessages have been shown, a truncation note is added and later messages are dropped.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class ErrorDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text textBox;

        [SerializeField]
        private GameObject display;

        [SerializeField]
        private ScrollLock scroll;

        [SerializeField]
        private int maxMessages;

        private int messageCount;

        private void Awake()
        {
            Application.logMessageReceived += MessageRecieved;

        }

        private void MessageRecieved(string condition, string stackTrace, LogType type)
        {
            // Checked before anything else, so once the cap is reached nothing more is appended.
            if (messageCount == maxMessages)
                return;

            if (!Debug.isDebugBuild || Application.isEditor)
                return;

            // Log and Warning types match no case and are not shown.
            switch (type)
            {
                case LogType.Error: DisplayError("ERROR: " + condition, stackTrace); break;
                case LogType.Assert: DisplayError("ASSERT: " + condition, stackTrace); break;
                case LogType.Exception: DisplayError("EXCEPTION: " + condition, stackTrace); break;
            }
        }

        public void ShowErrors()
        {
            display.SetActive(true);
            scroll.LockScroll();
        }

        private void DisplayError(string message, string stack)
        {
            if (!display.activeInHierarchy)
                ShowErrors();

            string simpleStack = string.Empty;

            string[] infoStack = stack.Split('\n');

            foreach(string s in infoStack)
            {
                // Keeps only the text after the first "at " and drops the line's last character:
                // for "A:B () (at F.cs:3)", start becomes 11 and length is 18 - 11 - 1 = 6, giving
                // "F.cs:3". Lines without "at " are kept whole.
                int start = s.IndexOf("at ", System.StringComparison.Ordinal);
                if (start == -1)
                    simpleStack += s + '\n';
                else
                {
                    start += 3;
                    int length = s.Length - start - 1;
                    simpleStack += s.Substring(start, length) + '\n';
                }
            }

            message = message + '\n' + simpleStack;

            // The dashed separator follows only the first message shown.
            if (messageCount == 0)
                message += '\n' + new string('-', 20);

            textBox.text += message + "\n\n";
            ++messageCount;

            if (messageCount == maxMessages)
                textBox.text += "TRUNCATED - MAX MESSAGE COUNT REACHED";
        }
    }
}
