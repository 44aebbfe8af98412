/*
 * Keeps a button interactable only while an input field holds non-empty text. OnEnable sets the
 * state from the current text, then follows edits through the field's change event, which
 * OnDisable unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Buttons
{
    public class InputFieldButtonEnable : MonoBehaviour
    {
        [SerializeField] private InputField inputField;
        [SerializeField] private Button button;

        private void ValueChanged(string change)
        {
            button.interactable = !string.IsNullOrEmpty(change);
        }

        private void OnEnable()
        {
            button.interactable = !string.IsNullOrEmpty(inputField.text);
            inputField.onValueChanged.AddListener(ValueChanged);
        }

        private void OnDisable()
        {
            inputField.onValueChanged.RemoveListener(ValueChanged);
        }
    }
}
