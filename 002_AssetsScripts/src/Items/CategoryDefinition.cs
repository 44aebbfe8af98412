/*
 * Data asset for an item category: the Spine skeleton and slot its items use, an icon rotation and
 * a main flag. ItemDefinition reads the skeleton for its skin picker and adds its own offset to
 * the icon rotation. All four fields carry DontSerialize next to SerializeField.
 */
using Assets.Scripts.Balance;
using Assets.Scripts.Utilities;
using Dorlezo.Items;
using Dorlezo.Util;
using Dorlezo.Util.LitJson;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace Assets.Scripts.Items
{

    [CreateAssetMenu(menuName = "Data/Items/Category")]
    public class CategoryDefinition : SerializableObject, ICategoryDefinition, ISerializableObject
    {

        [SerializeField, DontSerialize]
        private float m_icon_rotation;

        [SerializeField, DontSerialize]
        private SkeletonDataAsset m_skeletonSource;

        [SerializeField, DontSerialize]
        private bool m_isMain;

        /// <summary>
        /// SpineSlot makes the inspector offer the slots of the skeleton held in m_skeletonSource,
        /// with no None entry.
        /// </summary>
        [SerializeField, DontSerialize, SpineSlot(dataField: "m_skeletonSource", includeNone: false)]
        private string m_slot;

        public SkeletonDataAsset Skeleton
        {
            get
            {
                return m_skeletonSource;
            }
        }

        public string Slot
        {
            get
            {
                return m_slot;
            }
        }

        public float IconRotation
        {
            get
            {
                // Items add their own offset to this value in ItemDefinition.SpriteRotation.
                return m_icon_rotation;
            }
        }

        public bool IsMain
        {
            get
            {
                return m_isMain;
            }
        }

    }
}
