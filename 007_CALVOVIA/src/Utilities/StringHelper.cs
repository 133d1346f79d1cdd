/*
 * Converts strings to typed values without throwing. TryParse handles one value, and Split handles
 * delimited lists; both go through TryConvert. Nullable targets convert to their underlying type,
 * and enums parse by name or number ignoring case. Every other type uses Convert.ChangeType with
 * the invariant culture. Any exception becomes a failed conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CALVOVIA.Utilities
{
    /// <summary>
    /// 字符串辅助类
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 把字符串转换为 T：数字、布尔、日期、枚举（名称或数值）及其可空类型；空串或无法转换时返回 defaultValue
        /// </summary>
        public static T TryParse<T>(string value, T defaultValue)
        {
            object result;
            // TryParse("12", 0) gives 12, TryParse("abc", 0) gives 0, and TryParse<int?>("", null)
            // gives null.
            return TryConvert(value, typeof(T), out result) ? (T)result : defaultValue;
        }

        /// <summary>
        /// 以逗号连接，如 4、7、9 得到 "4,7,9"
        /// </summary>
        public static string Join<T>(IEnumerable<T> values)
        {
            // Each item's ToString is used; an empty sequence gives "".
            return string.Join(",", values);
        }

        /// <summary>
        /// 以逗号拆分，去掉空项
        /// </summary>
        public static T[] Split<T>(string value)
        {
            return Split<T>(value, StringSplitOptions.RemoveEmptyEntries, ",");
        }

        /// <summary>
        /// 拆分并把每一项（去掉首尾空白）转换为 T，跳过无法转换的项
        /// </summary>
        public static T[] Split<T>(string value, StringSplitOptions options, params string[] separators)
        {
            List<T> result = new List<T>();
            // A null input is treated as empty and yields an empty array.
            foreach (string part in (value ?? string.Empty).Split(separators, options))
            {
                object item;
                // Blank items are skipped even under StringSplitOptions.None: "4, ,7,x" as int
                // gives [4, 7], with "x" failing conversion.
                if (part.Trim().Length > 0 && TryConvert(part, typeof(T), out item))
                {
                    result.Add((T)item);
                }
            }
            return result.ToArray();
        }

        private static bool TryConvert(string value, Type resultType, out object result)
        {
            result = null;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // int? resolves to int here, and the boxed int then unboxes to int? in the callers'
            // cast.
            Type type = Nullable.GetUnderlyingType(resultType) ?? resultType;
            try
            {
                // Enum.Parse also accepts a numeric string that names no member, such as "99".
                result = type.IsEnum
                    ? Enum.Parse(type, value.Trim(), true)
                    : Convert.ChangeType(value.Trim(), type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
