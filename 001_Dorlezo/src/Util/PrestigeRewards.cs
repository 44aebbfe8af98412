using Dorlezo.GameMath;

namespace Dorlezo.Util
{
    /// <summary>
    /// The shards a prestige pays. The team bonus counts towards Total only with a full team.
    /// </summary>
    public class PrestigeRewards
    {
        public PrestigeRewards(BigInteger heroBonus, BigInteger levelBonus, BigInteger teamBonus, bool isFullTeam)
        {
            HeroBonus = heroBonus;
            LevelBonus = levelBonus;
            TeamBonus = teamBonus;
            IsFullTeam = isFullTeam;
        }

        public BigInteger HeroBonus { get; private set; }
        public BigInteger LevelBonus { get; private set; }
        public BigInteger TeamBonus { get; private set; }
        public bool IsFullTeam { get; private set; }

        public BigInteger Total
        {
            get { return HeroBonus + LevelBonus + (IsFullTeam ? TeamBonus : 0); }
        }
    }
}
