/*
 * Base HTTP handler. With IsReusable false, ASP.NET does not reuse a handler instance, and
 * ProcessRequest ends the request after the subclass writes its output.
 */
using System.Web;

namespace CALVOVIA.Model
{
    /// <summary>
    /// HTTP 处理程序基类
    /// </summary>
    public abstract class HttpHandlerBase : IHttpHandler
    {
        public bool IsReusable
        {
            get { return false; }
        }

        /// <summary>
        /// 子类写完输出后调用：结束请求，跳过其余管道事件
        /// </summary>
        public virtual void ProcessRequest(HttpContext context)
        {
            context.ApplicationInstance.CompleteRequest();
        }
    }
}
