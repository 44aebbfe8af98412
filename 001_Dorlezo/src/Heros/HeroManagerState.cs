/*
 * Persisted state for the hero manager: per-hero states in definition order, a speed factor
 * applied to hero time, and the number of deaths owed from offline play. First setup gives an
 * empty list, a speed of 1 and a debt of 0.
 */
namespace Dorlezo.Heros
{
    using Dorlezo.Management;
    using Dorlezo.Util;
    using Dorlezo.Util.LitJson;
    using System.Collections.Generic;

    public class HeroManagerState : ManagerState
    {
        [SerializeField]
        internal List<HeroState> Heros
        {
            get;
            private set;
        }

        [SerializeField]
        internal float Speed
        {
            get;
            set;
        }

        [SerializeField]
        internal int DeathDebt
        {
            get;
            set;
        }

        internal override void InitialSetup()
        {
            Heros = new List<HeroState>();
            Speed = 1f;
            DeathDebt = 0;
        }
    }
}
