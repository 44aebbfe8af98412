/*
 * Shows recent log messages in a Text, in debug builds only, and removes its UI two levels up
 * shortly after the scene at build index 1 loads. Awake subscribes to scene loads in every build
 * but to log messages only in debug builds. OnDestroy removes both handlers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.Developer
{
    public class LogPrinter : MonoBehaviour
    {
        [SerializeField]
        private Text display;
        [SerializeField]
        private int maxLines;
        [SerializeField]
        private int maxLineLength;

        private List<string> lines;
   
        private void Awake()
        {
            SceneManager.sceneLoaded += CallOnLevelLoad;
            if (!Debug.isDebugBuild)
            {
                return;
            }
            lines = new List<string>();
            Application.logMessageReceived += Log;
        }

        private void CallOnLevelLoad(Scene scene, LoadSceneMode mode)
        {
            StartCoroutine(OnLevelLoad(scene, mode));
        }

        private IEnumerator OnLevelLoad(Scene scene, LoadSceneMode mode)
        {
            // Other scenes leave the display in place. For build index 1 it waits 0.5 seconds,
            // then destroys the grandparent object, which takes this component with it.
            if(scene.buildIndex != 1)
            {
                yield break;
            }

            yield return new WaitForSeconds(.5f);
            Destroy(transform.parent.parent.gameObject);
            yield break;
        }

        private void Log(string message, string stackTrace, LogType type)
        {
            // The oldest line is dropped only when the count already exceeds maxLines before the
            // add, so up to maxLines + 1 lines are shown (4 with maxLines 3).
            if(lines.Count > maxLines)
            {
                lines.RemoveAt(0);
            }
            if(message.Length > maxLineLength)
            {
                message = message.Substring(0, maxLineLength);
            }
            lines.Add(message);

            // The whole text is rebuilt on every message, and the stack trace and log type are not
            // shown.
            var builder = new StringBuilder();
            foreach(var line in lines)
            {
                builder.AppendLine(line);
            }
            display.text = builder.ToString();
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= CallOnLevelLoad;
            Application.logMessageReceived -= Log;
        }
    }
}
