/*
 * Holds the tap damage attribute and the prestige count. Start rebuilds the attribute from the
 * saved tap level, and every change to the attribute is written straight back so the saved level
 * follows it.
 */
using Dorlezo.Management;
using Dorlezo.PlayerAbilities.Attriubtes;
using Dorlezo.Util;
using Dorlezo.Util.LitJson;

namespace Dorlezo.Player
{
    /// <summary>
    /// The player's tap level and prestige count. OnPrestige fires once the whole game has
    /// prestiged, with the count already raised.
    /// </summary>
    public class PlayerManager : Manager<PlayerManagerState, IManagerData>
    {
        public static readonly DockyardEvent OnPrestige = new DockyardEvent();

        public int PrestigeCount { get { return State.PrestigeCount; } }

        public TapDamageAttribute TapDamageAttribute { get; private set; }

        protected override void Start()
        {
            TapDamageAttribute = new TapDamageAttribute(State.TapLevel);
        }

        public void increaseTapLevel(int amount)
        {
            // The saved level is read back from the attribute rather than added to, which keeps
            // the two in step.
            TapDamageAttribute.increaseLevel(amount);
            State.TapLevel = TapDamageAttribute.Level;
        }

        internal override void Prestige()
        {
            // The count is raised before the attribute resets, so anything reading PrestigeCount
            // during the prestige already sees the new count.
            State.PrestigeCount++;
            TapDamageAttribute.Prestige();
            State.TapLevel = TapDamageAttribute.Level;
        }

        internal override string Key { get { return "Player"; } }
    }

    public class PlayerManagerState : ManagerState
    {
        [SerializeField]
        internal int TapLevel { get; set; }

        [SerializeField]
        internal int PrestigeCount { get; set; }

        internal override void InitialSetup()
        {
            TapLevel = 1;
            PrestigeCount = 0;
        }
    }
}
