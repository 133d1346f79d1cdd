/*
 * Reads request parameters from HttpContext.Current and converts them through
 * StringHelper.TryParse with a default. Overloads that take an HttpMethod read the form for Post
 * and the query string otherwise. Overloads without one take the query-string value, and fall back
 * to the form only when the name is absent there.
 */
using System.Web;
using CALVOVIA.Utilities;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 读取当前请求的参数：Get 读查询字符串，Post 读表单，不指定时先查询字符串后表单
    /// </summary>
    public class PageHelper
    {
        public T Get<T>(string name, HttpMethod method, T defaultValue)
        {
            return StringHelper.TryParse<T>(Get(name, method), defaultValue);
        }

        public T Get<T>(string name, HttpMethod method)
        {
            return Get<T>(name, method, default(T));
        }

        public T Get<T>(string name, T defaultValue)
        {
            HttpRequest request = HttpContext.Current.Request;
            return StringHelper.TryParse<T>(request.QueryString[name] ?? request.Form[name], defaultValue);
        }

        public T Get<T>(string name)
        {
            return Get<T>(name, default(T));
        }

        public string Get(string name, HttpMethod method, string defaultValue)
        {
            // The default replaces only a missing value; an empty string is returned as is.
            return Get(name, method) ?? defaultValue;
        }

        public string Get(string name, HttpMethod method)
        {
            HttpRequest request = HttpContext.Current.Request;
            return method == HttpMethod.Post ? request.Form[name] : request.QueryString[name];
        }

        public int GetInt(string name, HttpMethod method, int defaultValue)
        {
            return Get<int>(name, method, defaultValue);
        }
    }
}
