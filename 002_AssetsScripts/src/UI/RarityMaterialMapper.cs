/*
 * Sets a particle renderer's material from an inspector table, using the entry whose rarity ID
 * matches the rarity passed to Apply. With no match, FirstOrDefault yields null and the assertion
 * reports it.
 */
using System.Linq;
using Assets.Scripts.Items;
using Dorlezo.Items;
using UnityEngine;
using Dorlezo.Util;
using Dorlezo.Util.Extensions;

namespace Assets.Scripts.UI
{
    public class RarityMaterialMapper : RarityMapper
    {
        [SerializeField]
        private RarityMaterialEntry[] entries;

        [SerializeField]
        private ParticleSystemRenderer particles;

        public override void Apply( IRarityDefinition rarity )
        {
            RarityMaterialEntry entry = entries.FirstOrDefault( r => r.Rarity.ID == rarity.ID );
            Assert.NotNull( entry, "Unable to find entry for " + rarity );
            particles.material = entry.Material;
        }
    }
}
