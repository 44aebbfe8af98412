using System;
using Assets.Scripts.Items;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#else
using Dorlezo.Util;
using Dorlezo.Util.Extensions;
#endif

namespace Assets.Scripts.UI
{
    [Serializable]
    public class RarityMaterialEntry
    {
        [SerializeField]
        private RarityDefinition rarity;

        [SerializeField]
        private Material material;

        public RarityDefinition Rarity
        {
            get { return rarity; }
        }

        public Material Material
        {
            get { return material; }
        }
    }
}
