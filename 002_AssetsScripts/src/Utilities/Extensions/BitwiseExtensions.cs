/*
 * Has takes a bit index, while Add and Remove take a mask, such as one from ToFlag.
 */
namespace Assets.Scripts.Utilities.Extensions
{
    public static class BitwiseExtensions
    {
        public static int ToFlag(this int index)
        {
            // Example: 3 gives 8. C# masks the shift count to five bits, so 32 gives 1.
            return 1 << index;
        }

        public static string ToBinaryString(this int n)
        {
            // Bit 0 fills the last character, so 5 gives 29 zeros followed by 101, and negative
            // numbers start with 1.
            char[] b = new char[32];
            int pos = 31;
            // Convert each bit to a character.
            for (int i = 0; i < 32; i++)
            {
                if ((n & (1 << i)) != 0)
                    b[pos] = '1';
                else
                    b[pos] = '0';
                pos--;
            }
            return new string(b);
        }

        public static bool Has(this int type, int flag)
        {
            // Example: 5 (101) with index 2 ORs to 5, so the result is true.
            return type == (type | (1 << flag));
        }

        public static int Add(this int type, int flag)
        {
            return type | flag;
        }

        public static int Remove(this int type, int flag)
        {
            return (type & ~flag);
        }
    }
}
