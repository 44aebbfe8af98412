using Dorlezo.GameMath;
using Dorlezo.Heros.Attributes;

namespace Dorlezo.Heros
{
    /// <summary>
    /// BalanceID and InitialCost are set by HeroManager at start, not stored with the definition.
    /// </summary>
    public interface IHeroDefinition
    {
        string Name { get; }
        string Description { get; }
        HeroAttributeDefinition[] Attributes { get; }
        float AttacksPerSecond { get; }
        int BalanceID { get; set; }
        BigInteger InitialCost { get; set; }
    }
}
