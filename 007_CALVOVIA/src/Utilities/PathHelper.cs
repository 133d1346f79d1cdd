/*
 * File-name and URL helpers for extension checks and for building paged links.
 */
using System.Collections.Generic;
using System.IO;

namespace CALVOVIA.Utilities
{
    /// <summary>
    /// 路径辅助类
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// 不带点的扩展名，如 "notes.pdf" 得到 "pdf"
        /// </summary>
        public static string GetFileExtensionWithouDot(string fileName)
        {
            // A name without an extension gives an empty string; only the last extension is kept,
            // so "a.tar.gz" gives "gz".
            return Path.GetExtension(fileName).TrimStart('.');
        }

        /// <summary>
        /// 在 URL 的查询字符串中设置参数（已有则替换）；值 "{0}" 原样保留，供分页填入页码
        /// </summary>
        public static string ResolveParamUrl(string url, string name, string value)
        {
            // Only the first "?" splits, so any later "?" stays inside the query.
            string[] parts = url.Split(new[] { '?' }, 2);
            List<string> pairs = new List<string>();
            if (parts.Length > 1)
            {
                foreach (string pair in parts[1].Split('&'))
                {
                    // Existing pairs keep their order unless their name, the text before "=",
                    // equals name ignoring case; empty pairs from "&&" or a trailing "&" are
                    // dropped.
                    if (pair.Length > 0 && !pair.Split('=')[0].Equals(name, System.StringComparison.OrdinalIgnoreCase))
                    {
                        pairs.Add(pair);
                    }
                }
            }
            // The new pair always goes last: "/list.aspx?page=3&tag=a" with name "page" and value
            // "{0}" gives "/list.aspx?tag=a&page={0}", and a URL with no query gains "?page={0}".
            pairs.Add(name + "=" + (value == "{0}" ? value : WebHelper.UrlEncode(value)));
            return parts[0] + "?" + string.Join("&", pairs);
        }
    }
}
