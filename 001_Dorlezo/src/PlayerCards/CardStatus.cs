namespace Dorlezo.PlayerCards
{
    public enum CardStatus
    {
        LOCKED = 0,
        /// <summary>
        /// Bought: the card's modifiers apply.
        /// </summary>
        UNLOCKED = 1,
        BOUGHT = UNLOCKED
    }
}
