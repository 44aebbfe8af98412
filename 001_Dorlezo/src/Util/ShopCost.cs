using System;

namespace Dorlezo.Util
{
    /// <summary>
    /// A price in one currency, with the player's means to pay it. Comparing or adding costs of two
    /// different currencies throws InvalidCastException.
    /// </summary>
    public interface ShopCost
    {
        event Action OnChange;

        bool CanAfford { get; }

        bool ShowCanAfford { get; }

        string Readable { get; }

        string CurrencyName { get; }

        ShopCost PlayerBalance { get; }

        ShopCost Zero { get; }

        void Consume(Action onConsume);

        void FailPurchase();

        ShopCost Add(ShopCost other);

        int Compare(ShopCost other);
    }
}
