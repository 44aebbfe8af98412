using System;

namespace NordeVex.Encryption
{
    /// <summary>
    /// An int kept XORed with a random key beside a checksum of the plain value; an edit to one
    /// field in memory fails the check on the next read, which throws. default(ProtectedInt) is 0.
    /// </summary>
    public struct ProtectedInt
    {
        private static readonly Random random = new Random();

        private readonly int m_encoded;
        private readonly int m_key;
        private readonly int m_checksum;

        public ProtectedInt(int value)
        {
            m_key = random.Next();
            m_encoded = value ^ m_key;
            m_checksum = Checksum(value, m_key);
        }

        private static int Checksum(int value, int key)
        {
            return unchecked(value * 16777619) ^ (key >> 3);
        }

        private int Value
        {
            get
            {
                int value = m_encoded ^ m_key;
                if (Checksum(value, m_key) != m_checksum)
                    throw new Exception("Compromised!");
                return value;
            }
        }

        public static implicit operator ProtectedInt(int value) { return new ProtectedInt(value); }
        public static implicit operator int(ProtectedInt value) { return value.Value; }

        public override string ToString() { return Value.ToString(); }
        public string ToString(IFormatProvider provider) { return Value.ToString(provider); }
    }
}
