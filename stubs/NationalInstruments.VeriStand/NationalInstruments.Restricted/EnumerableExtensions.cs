// Stand-in for NI's restricted helpers: collection extensions.
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.Restricted
{
    public static class EnumerableExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }

        public static void AddRange<T>(this ICollection<T> target, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                target.Add(item);
            }
        }
    }
}
