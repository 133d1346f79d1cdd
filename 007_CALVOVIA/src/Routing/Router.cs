/*
 * Keeps the route table and the ignore lists in static state, which callers fill before requests
 * arrive. Run turns the executing path into an application-relative one. GetRouteData first
 * rejects ignored suffixes and folders, then asks each Route in insertion order and takes the
 * first non-null result. Run finally remaps the request to the matched route's handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using CALVOVIA.Utilities;

namespace CALVOVIA.Routing
{
    /// <summary>
    /// 路由器：按添加顺序匹配路由，第一个匹配者处理请求
    /// </summary>
    public static class Router
    {
        /// <summary>
        /// Suffixes compared case-insensitively against the end of the path.
        /// </summary>
        private static List<string> _ignorePostfixes = new List<string>();
        /// <summary>
        /// Folder prefixes, stored without a leading slash and with exactly one trailing slash.
        /// </summary>
        private static List<string> _ignoreCatalogs = new List<string>();

        static Router()
        {
            Routes = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 路由表：名称 -> Route，保持添加顺序
        /// </summary>
        public static OrderedDictionary Routes { get; private set; }

        public static void IgnorePostfix(string postfix)
        {
            _ignorePostfixes.Add(postfix);
        }

        public static void IgnoreCatalog(string catalog)
        {
            // "/admin/" and "admin" both become "admin/", which matches "admin/index.aspx" but
            // neither a bare "admin" nor "administrator/x".
            _ignoreCatalogs.Add(catalog.Trim('/') + "/");
        }

        /// <summary>
        /// 为相对于应用根的路径找到第一个匹配的路由；忽略的后缀和目录、或无匹配时返回 null
        /// </summary>
        public static RouteData GetRouteData(string appRelativePath)
        {
            // The ignore checks run before any route, so an ignored path never reaches a Route
            // even when a pattern would match it.
            foreach (string postfix in _ignorePostfixes)
            {
                if (appRelativePath.EndsWithIgnoreCase(postfix))
                {
                    return null;
                }
            }
            foreach (string catalog in _ignoreCatalogs)
            {
                if (appRelativePath.StartsWithIgnoreCase(catalog))
                {
                    return null;
                }
            }
            // Values come back in insertion order, so an earlier, broader pattern shadows later
            // ones; each value is cast to Route.
            foreach (Route route in Routes.Values)
            {
                RouteData routeData = route.GetRouteData(appRelativePath);
                if (routeData != null)
                {
                    return routeData;
                }
            }
            return null;
        }

        /// <summary>
        /// 路由当前请求：匹配时由路由的处理程序接管请求，否则不做任何处理
        /// </summary>
        public static void Run(HttpContext httpContext)
        {
            // "~/Tag/abc-p2.aspx" becomes "Tag/abc-p2.aspx", the form in which route templates are
            // written.
            string path = httpContext.Request.AppRelativeCurrentExecutionFilePath.TrimStart('~', '/');
            RouteData routeData = GetRouteData(path);
            if (routeData == null)
            {
                // Without a match the request keeps the handler that ASP.NET chose for it.
                return;
            }

            IHttpHandler handler = routeData.RouteHandler.GetHttpHandler(new RequestContext(httpContext, routeData));
            httpContext.RemapHandler(handler);
        }
    }
}
