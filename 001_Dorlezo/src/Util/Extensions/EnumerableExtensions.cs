using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorlezo.Util.Extensions
{
    public static class EnumerableExtensions
    {
        private static readonly System.Random random = new System.Random();

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }

        /// <summary>
        /// A uniformly random element; throws on an empty source.
        /// </summary>
        public static T Random<T>(this IEnumerable<T> source)
        {
            var items = source as IList<T> ?? source.ToList();
            if (items.Count == 0)
                throw new InvalidOperationException("Nothing to pick from");
            return items[random.Next(items.Count)];
        }

        /// <summary>
        /// A random element, each as likely as its weight; throws on an empty source.
        /// </summary>
        public static T RandomByWeight<T>(this IEnumerable<T> source, Func<T, float> weight)
        {
            var items = source.ToList();
            if (items.Count == 0)
                throw new InvalidOperationException("Nothing to pick from");
            double roll = random.NextDouble() * items.Sum(i => (double)weight(i));
            foreach (T item in items)
            {
                roll -= weight(item);
                if (roll < 0)
                    return item;
            }
            return items[items.Count - 1];
        }

        /// <summary>
        /// The index of the first element that matches, or -1.
        /// </summary>
        public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> match)
        {
            int index = 0;
            foreach (T item in source)
            {
                if (match(item))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// The source with one more element appended.
        /// </summary>
        public static IEnumerable<T> Zip<T>(this IEnumerable<T> source, T item)
        {
            return source.Concat(new[] { item });
        }
    }
}
