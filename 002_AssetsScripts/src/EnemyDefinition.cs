using Assets.Scripts.Sets;
using Assets.Scripts.Utilities;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// This class provides all of the static information for an enemy.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Enemy")]
    public class EnemyDefinition : SerializableObject
    {
        #region Serialized Properties

        /// <summary>
        /// The name of the enemy.
        /// </summary>
        [SerializeField]
        private string enemyName;

        /// <summary>
        /// The radius of the area witch takes damage from the player.
        /// </summary>
        [SerializeField]
        private float hitRadius;

        /// <summary>
        /// The offset of the hit area from the designated 0 position for the enemy.
        /// </summary>
        [SerializeField]
        private Vector3 hitOffset;

        /// <summary>
        /// This is the resource path for the spine rendering information for this enemy.
        /// </summary>
        [SerializeField]
        private CharacterDisplayDefinitionResource spineCharacterResource;

        #endregion

        #region Properties

        /// <summary>
        /// Resource holding the spine rendering data; Unload releases its skeleton.
        /// </summary>
        public CharacterDisplayDefinitionResource SpineCharacter
        {
            get { return spineCharacterResource; }
        }

        /// <summary>
        /// The name of the enemy.
        /// </summary>
        public string EnemyName
        {
            get { return enemyName; }
        }

        /// <summary>
        /// Radius of the area that takes damage from the player, measured around the enemy position
        /// plus HitOffset.
        /// </summary>
        public float HitRadius
        {
            get { return hitRadius; }
        }

        public Vector3 HitOffset
        {
            get { return hitOffset; }
        }

        #endregion

        /// <summary>
        /// This will unload any of the memory intensive resources associated with this enemy game object.
        /// </summary>
        public void Unload()
        {
            // Throws if no spine character resource has been assigned to this asset.
            spineCharacterResource.Skeleton.Unload();
        }
    }
}
