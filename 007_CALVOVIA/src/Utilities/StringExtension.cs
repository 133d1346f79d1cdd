/*
 * Ordinal, case-insensitive prefix and suffix tests, which Router uses to compare paths with its
 * ignored folders and suffixes.
 */
using System;

namespace CALVOVIA.Utilities
{
    /// <summary>
    /// 字符串扩展方法
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// A null receiver throws NullReferenceException from the inner String call.
        /// </summary>
        public static bool StartsWithIgnoreCase(this string value, string prefix)
        {
            return value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EndsWithIgnoreCase(this string value, string suffix)
        {
            return value.EndsWith(suffix, StringComparison.OrdinalIgnoreCase);
        }
    }
}
