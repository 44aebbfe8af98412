/*
 * Inspector-edited table of item categories. Each row holds a category, its items and a default
 * item. Items and DefaultItems build new dictionaries keyed by category on every read. OnValidate
 * logs warnings for rows with no category, null items, and items whose own category differs from
 * the row's. The nested ReorderableList subclasses give Unity concrete non-generic types to
 * serialize.
 */
using Assets.Scripts.Balance;
using Assets.Scripts.Management;
using Assets.Scripts.Restrictions;
using Assets.Scripts.Utilities;
using Dorlezo;
using Dorlezo.Items;
using Dorlezo.Management;
using Dorlezo.Modifications;
using Dorlezo.Util;
using Dorlezo.Util.LitJson;
using System.Collections.Generic;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace Assets.Scripts.Items
{

    [System.Serializable]
    public class ItemManagerData : ManagerData, IItemManagerData
    {

        [SerializeField]
        private ReorderableList_CategoryData m_items;

        public Dictionary<ICategoryDefinition, IEnumerable<IItemDefinition>> Items
        {
            get
            {
                // Built anew on each access. If two rows share a category, the later row
                // overwrites the earlier one.
                Dictionary<ICategoryDefinition, IEnumerable<IItemDefinition>> m_ret_dictionary = new Dictionary<ICategoryDefinition, IEnumerable<IItemDefinition>>();
                foreach (CategoryData data in m_items.List)
                {
                    // ConvertAll copies into a new list, so callers can't change the serialized
                    // list through the result.
                    m_ret_dictionary[data.m_categoryDefinition] = data.m_items.List.ConvertAll<IItemDefinition>(i => i);
                }

                return m_ret_dictionary;
            }
        }

        public Dictionary<ICategoryDefinition, IItemDefinition> DefaultItems
        {
            get
            {
                Dictionary<ICategoryDefinition, IItemDefinition> m_ret_dictionary = new Dictionary<ICategoryDefinition, IItemDefinition>();
                foreach (CategoryData data in m_items.List)
                {
                    // Null when a row has no default set. Nothing checks that the default is among
                    // the row's items.
                    m_ret_dictionary[data.m_categoryDefinition] = data.m_defaultItem;
                }

                return m_ret_dictionary;
            }
        }

        public void OnValidate()
        {
            // Returns quietly when the list hasn't been created.
            if (m_items == null)
            {
                return;
            }

            foreach (CategoryData data in m_items.List)
            {
                // A row without a category gets only this warning; its items are not checked.
                if (data.m_categoryDefinition == null)
                {
                    Debug.LogWarning("Null CategoryData in ItemManagerData");
                }
                else
                {
                    // Checks each item for null, then compares the item's category with the row's
                    // by reference.
                    foreach (ItemDefinition definition in data.m_items.List)
                    {
                        if (definition == null)
                        {
                            Debug.LogWarning(string.Format("Null value in CategoryData '{0}'", data.m_categoryDefinition.Name));
                        }
                        else if (definition.Category != data.m_categoryDefinition)
                        {
                            Debug.LogWarning(string.Format("Item '{0}' does not match its category '{1}'", definition.Name, data.m_categoryDefinition.Name));
                        }
                    }
                }
            }
        }

        [System.Serializable]
        public class CategoryData
        {
            [System.Serializable]
            public class ReorderableList_ItemDefinition : ReorderableList<ItemDefinition>
            {

            }

            public CategoryDefinition m_categoryDefinition;

            public ItemDefinition m_defaultItem;

            public ReorderableList_ItemDefinition m_items;

        }

        [System.Serializable]
        public class ReorderableList_CategoryData : ReorderableList<CategoryData>
        {

        }

    }
}
