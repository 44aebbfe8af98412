/*
 * Base component that applies a rarity to its object; each subclass defines Apply.
 */
using Dorlezo.Items;
using UnityEngine;

namespace Assets.Scripts.Items
{
    public abstract class RarityMapper : MonoBehaviour
    {
        public abstract void Apply(IRarityDefinition rarity);
    }
}
