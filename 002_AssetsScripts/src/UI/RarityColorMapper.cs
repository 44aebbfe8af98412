/*
 * Tints a set of UI graphics with a colour chosen for a rarity. Depending on mode, the colour
 * comes from an inspector table keyed by rarity ID or from the RarityDefinition itself. It is then
 * scaled by multiplier and written to every graphic.
 */
using System;
using System.Linq;
using Assets.Scripts.Items;
using Dorlezo.Items;
using UnityEngine;
using UnityEngine.UI;
using Dorlezo.Util;
using Dorlezo.Util.Extensions;

namespace Assets.Scripts.UI
{
    public class RarityColorMapper : RarityMapper
    {
        [SerializeField]
        private RarityColorMode mode;

        [SerializeField]
        private RarityEntry[] entries;

        [SerializeField]
        private Graphic[] graphics;
        
        [SerializeField]
        private float multiplier = 1f;

        private void Reset()
        {
            // An editor reset fills the list from this object and its children.
            graphics = GetComponentsInChildren<Graphic>();
        }

        public override void Apply( IRarityDefinition rarity )
        {
            Color color = GetColor( rarity );
			// Scales all four channels, alpha included: a multiplier of 0.5 turns opaque white
			// into (0.5, 0.5, 0.5, 0.5).
			color *= multiplier;
            graphics.ForEach( g => g.color = color );
        }

        private Color GetColor( IRarityDefinition rarity )
        {
            switch( mode )
            {
                case RarityColorMode.Manual:
                    RarityEntry entry = entries.FirstOrDefault( r => r.Rarity.ID == rarity.ID );
                    Assert.NotNull( entry, "Unable to find entry for " + rarity );
                    return entry.Color;

                case RarityColorMode.DefinitionRGB:
                    // The cast throws InvalidCastException if the rarity is some other
                    // IRarityDefinition type.
                    var rarityDefinitionRgb = (RarityDefinition) rarity;
                    return rarityDefinitionRgb.RgbColor;

                case RarityColorMode.DefinitionHSV:
                    var rarityDefinitionHsv = (RarityDefinition) rarity;
                    return rarityDefinitionHsv.HueColor;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
