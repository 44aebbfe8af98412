/*
 * A category tab. Its button raises OnSelected with the tab itself, and setting Category also sets
 * the title text. ShowSelectionState runs the tab's selected or deselected event and passes the
 * state on to its grid.
 */
using Assets.Scripts.Utilities;
using Dorlezo.Items;
using Dorlezo.Util;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PlayerShop
{
    public class PlayerShopTab : MonoBehaviour
    {
        [SerializeField]
        private Text title;
        [SerializeField]
        private Button selectButton;

        [SerializeField]
        private UnityEngine.Events.UnityEvent showSelected;
        [SerializeField]
        private UnityEngine.Events.UnityEvent showDeSelected;

        /// <summary>
        /// The event starts with an empty handler, so the click listener can invoke it without a
        /// null check.
        /// </summary>
        public event Action<PlayerShopTab> OnSelected = a => { };
        public PlayerShopGrid Grid { private get; set; }

        private ICategoryDefinition category;
        public ICategoryDefinition Category { get { return category; } set { category = value; Title = value.Name; } }

        private string Title { get { return title.text; } set { title.text = value; } }

        void Awake() {
            selectButton.onClick.AddListener(() => OnSelected(this));
        }

        public void ShowSelectionState(bool state)
        {
            if (state)
                showSelected.Invoke();
            else
                showDeSelected.Invoke();

            // Grid must be set before this runs. PlayerShop sets it when it creates the tab.
            Grid.ShowSelectionState(state);
        }

    }
}
