/*
 * Data asset for a rarity tier. It holds a numeric id, a float weight, a hue color, an RGB color
 * and a sound clip. The colors and the clip carry DontSerialize, but the id and weight do not.
 */
using Dorlezo.Items;
using Dorlezo.Util.LitJson;
using Assets.Scripts.Utilities;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace Assets.Scripts.Items
{

    [CreateAssetMenu(menuName = "Data/Rarity")]
    public class RarityDefinition : SerializableObject, IRarityDefinition
    {

        [SerializeField]
        int id;

        [SerializeField]
        float weight;

        [SerializeField, DontSerialize]
        Color hueColor;

        [SerializeField, DontSerialize]
        Color rgbColor;

        [SerializeField, DontSerialize]
        private AudioClip audio;

        public int ID
        {
            get
            {
                return id;
            }
        }

        public float Weight
        {
            get
            {
                return weight;
            }
        }

        public Color HueColor
        {
            get
            {
                return hueColor;
            }
        }

        public Color RgbColor
        {
            get
            {
                return rgbColor;
            }
        }

        public AudioClip Audio
        {
            get
            {
                return audio;
            }
        }
    }
}
