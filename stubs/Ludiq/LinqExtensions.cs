// Stand-in for Ludiq (Bolt's bundled Odin serializer utilities): the ForEach extension over any sequence.
using System;
using System.Collections.Generic;

namespace Ludiq.OdinSerializer.Utilities
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
            return source;
        }
    }
}
