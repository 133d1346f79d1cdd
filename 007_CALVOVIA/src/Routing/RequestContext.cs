/*
 * Pairs the current HttpContext with the RouteData of the route that matched it, and is what
 * Router.Run hands to IRouteHandler.GetHttpHandler.
 */
using System.Web;

namespace CALVOVIA.Routing
{
    /// <summary>
    /// 当前请求与其匹配的路由数据
    /// </summary>
    public class RequestContext
    {
        public RequestContext(HttpContext httpContext, RouteData routeData)
        {
            HttpContext = httpContext;
            RouteData = routeData;
        }

        public HttpContext HttpContext { get; private set; }

        public RouteData RouteData { get; private set; }
    }
}
