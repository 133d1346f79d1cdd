using System.Web;

namespace CALVOVIA.Routing
{
    /// <summary>
    /// 为匹配的路由提供 HTTP 处理程序
    /// </summary>
    public interface IRouteHandler
    {
        IHttpHandler GetHttpHandler(RequestContext requestContext);
    }
}
