/*
 * Keeps an InputField and the saved player name in PlayerPrefs in step. The key is created empty
 * if it is missing, the field is filled on enable, and the text is saved every frame the field has
 * focus.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Shop
{
    public class PlayerNameSetter : MonoBehaviour
    {
        public static string playerNameKey = "player-name";

        void SetName(string newName)
        {
            PlayerPrefs.SetString(playerNameKey, newName);
        }

        string GetName()
        {
            return PlayerPrefs.GetString(playerNameKey);
        }

        InputField input;

        void Awake()
        {
            if (!PlayerPrefs.HasKey(playerNameKey))
            {
                // Makes sure the key exists, so GetName returns an empty string rather than a
                // missing value.
                SetName("");
            }

            input = GetComponent<InputField>();
        }

        void OnEnable()
        {
            input.text = GetName();
        }

        void Update()
        {
            if (input.isFocused)
                SetName(input.text);
        }
    }
}
