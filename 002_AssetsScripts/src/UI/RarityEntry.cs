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
    public class RarityEntry
    {
        [SerializeField]
        private RarityDefinition rarity;

        [SerializeField]
        private Color color;

        public RarityDefinition Rarity
        {
            get { return rarity; }
        }

        public Color Color
        {
            get { return color; }
        }
    }
}
