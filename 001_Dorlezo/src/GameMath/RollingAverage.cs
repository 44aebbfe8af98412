using System.Collections.Generic;

namespace Dorlezo.GameMath
{
    /// <summary>
    /// The mean of the last sampleCount samples, with the first sample given at construction. T
    /// needs + and division by an int (int, float, double, BigInteger...).
    /// </summary>
    public class RollingAverage<T>
    {
        private readonly int m_sample_count;
        private readonly Queue<T> m_samples = new Queue<T>();

        public RollingAverage(int sampleCount, T initial)
        {
            m_sample_count = sampleCount;
            AddSample(initial);
        }

        public void AddSample(T sample)
        {
            m_samples.Enqueue(sample);
            while (m_samples.Count > m_sample_count)
                m_samples.Dequeue();
        }

        public T Average
        {
            get
            {
                dynamic sum = default(T);
                foreach (T sample in m_samples)
                    sum = sum + (dynamic)sample;
                return (T)(sum * (1.0 / m_samples.Count));
            }
        }
    }
}
