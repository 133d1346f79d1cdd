/*
 * Compiles a URL template into one anchored, case-insensitive regex in the constructor, then
 * matches application-relative paths against it in GetRouteData. Each "{name}" becomes a named
 * group and the literal text between parameters is escaped. A parameter that has a constraint is
 * matched by that constraint's pattern instead of the lazy default. A successful match fills
 * RouteData in a fixed order: defaults, then captured parameters, then a full-value check of every
 * constraint, then the data tokens.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace CALVOVIA.Routing
{
    /// <summary>
    /// 路由：URL 模式（如 "Tag/{TagName}-p{page}.aspx"，一个片段可含多个参数）、默认值、约束（整个值须匹配的正则）和数据标记
    /// </summary>
    public class Route
    {
        private Regex _regex;
        /// <summary>
        /// Parameter names in template order; GetRouteData copies exactly these groups into the
        /// route values.
        /// </summary>
        private List<string> _parameterNames = new List<string>();
        private RouteValueDictionary _defaults;
        private RouteValueDictionary _constraints;
        private RouteValueDictionary _dataTokens;
        private IRouteHandler _routeHandler;

        public Route(string url, RouteValueDictionary defaults, RouteValueDictionary constraints, RouteValueDictionary dataTokens, IRouteHandler routeHandler)
        {
            _defaults = defaults ?? new RouteValueDictionary();
            _constraints = constraints ?? new RouteValueDictionary();
            _dataTokens = dataTokens ?? new RouteValueDictionary();
            _routeHandler = routeHandler;

            // 参数不跨越 "/"，且尽量少取，使 "{action}-{PostId}" 中的 action 止于第一个 "-"；
            // 有约束的参数直接以约束匹配，使 "Tag/{TagName}-p{page}" 能把 "a-pic-p2" 分成 "a-pic" 和 "2"
            StringBuilder pattern = new StringBuilder("^");
            int position = 0;
            // For "Tag/{TagName}-p{page}.aspx" with the constraint "\d+" on page, the loop builds
            // ^Tag/(?<TagName>[^/]+?)-p(?<page>(?:\d+))\.aspx$.
            foreach (Match match in Regex.Matches(url, @"\{(\w+)\}"))
            {
                pattern.Append(Regex.Escape(url.Substring(position, match.Index - position)));
                string name = match.Groups[1].Value;
                _parameterNames.Add(name);
                object constraint;
                _constraints.TryGetValue(name, out constraint);
                // The constraint is inserted as raw regex inside a non-capturing group, so an
                // alternation such as "a|b" stays local to this parameter.
                pattern.Append("(?<" + name + ">" + (constraint == null ? "[^/]+?" : "(?:" + constraint + ")") + ")");
                position = match.Index + match.Length;
            }
            // Text after the last parameter, or the whole template when it has none, is escaped
            // too, and the trailing $ forces the path to end there.
            pattern.Append(Regex.Escape(url.Substring(position))).Append("$");
            _regex = new Regex(pattern.ToString(), RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 匹配相对于应用根的路径（如 "Tag/abc-p2.aspx"），不匹配或约束不满足时返回 null
        /// </summary>
        public RouteData GetRouteData(string appRelativePath)
        {
            // Case is ignored, so "tag/ABC-p2.aspx" matches the same template.
            Match match = _regex.Match(appRelativePath);
            if (!match.Success)
            {
                return null;
            }

            RouteData routeData = new RouteData(_routeHandler);
            // Defaults are written first so that captured parameters of the same name overwrite
            // them; a default whose key is not in the template survives into the values.
            foreach (KeyValuePair<string, object> pair in _defaults)
            {
                routeData.Values[pair.Key] = pair.Value;
            }
            foreach (string name in _parameterNames)
            {
                routeData.Values[name] = match.Groups[name].Value;
            }
            // Every constraint is checked against the whole final value, including values that
            // come only from defaults; a constraint on a key with no value is tested against the
            // empty string.
            foreach (KeyValuePair<string, object> pair in _constraints)
            {
                object value;
                routeData.Values.TryGetValue(pair.Key, out value);
                if (!Regex.IsMatch(value == null ? string.Empty : value.ToString(), "^(?:" + pair.Value + ")$", RegexOptions.IgnoreCase))
                {
                    return null;
                }
            }
            foreach (KeyValuePair<string, object> pair in _dataTokens)
            {
                routeData.DataTokens[pair.Key] = pair.Value;
            }
            return routeData;
        }
    }
}
