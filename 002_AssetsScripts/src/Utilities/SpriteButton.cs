using System;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// Click target for a sprite in the world (coins, chests): a press released over the object's
    /// collider raises OnClick and the inspector's onClick. A disabled button ignores clicks.
    /// </summary>
    public class SpriteButton : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent onClick = new UnityEvent();

        public event Action OnClick = delegate { };

        public void OnMouseUpAsButton()
        {
            if (!enabled)
            {
                return;
            }
            OnClick();
            onClick.Invoke();
        }
    }
}
