namespace Dorlezo.Balance
{
    /// <summary>
    /// How a modifier changes a registry value: Set replaces it, Add adds to it, Multiply scales it
    /// (1 meaning no change). They apply in that order.
    /// </summary>
    public enum Modification
    {
        Multiply = 0,
        Add = 1,
        Set = 2
    }
}
