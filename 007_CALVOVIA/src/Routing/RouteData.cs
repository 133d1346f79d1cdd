/*
 * Holds the outcome of one successful Route match: case-insensitive route values and data tokens,
 * which start empty and are filled by Route.GetRouteData, plus the handler that Router.Run asks
 * for an IHttpHandler.
 */
namespace CALVOVIA.Routing
{
    /// <summary>
    /// 一次匹配的结果：路由值、数据标记和处理程序
    /// </summary>
    public class RouteData
    {
        public RouteData(IRouteHandler routeHandler)
        {
            RouteHandler = routeHandler;
            Values = new RouteValueDictionary();
            DataTokens = new RouteValueDictionary();
        }

        public IRouteHandler RouteHandler { get; private set; }

        public RouteValueDictionary Values { get; private set; }

        public RouteValueDictionary DataTokens { get; private set; }
    }
}
