/*
 * Serves the .ashx stubs that MvcVirtualFile generates for handler results. It takes the
 * HandlerResult that the action stored as the view data's ViewResult, lets that result's callback
 * write the response, and then runs the base handler's processing. The controller and action names
 * come from HttpContext.Items, where MvcRouteHandler.InitControllerData puts them, and are empty
 * strings when absent.
 */
using System;
using System.Web;
using CALVOVIA.Model;

namespace CALVOVIA.MVC
{
    /// <summary>
    /// 提供 HTTP 动态请求（Mvc 请求）的方法处理程序。其他的（*.ashx）请求方法处理程序实现了 System.Web.IHttpHandler 接口的其他类。
    /// </summary>
    public class MvcHttpHandler : HttpHandlerBase
    {
        #region Private methods

        /// <summary>
        /// The cast yields a HandlerResult only when the action returned one. MvcRouteHandler
        /// builds an .ashx path, which is what reaches this handler, only for such results.
        /// </summary>
        public sealed override void ProcessRequest(HttpContext context)
        {
            // 获取视图上下文中 ViewResult 属性保存的 HandlerResult 实例
            HandlerResult handlerResult = ViewData.ViewResult as HandlerResult;

            // 调用 Action Method 传入的回调函数，完成输出
            handlerResult.ContextMethod(context);
            
            // 调用基类方法
            base.ProcessRequest(context);
        }

        #endregion

        #region Properties

        /// <summary>
        /// 获得控制器名称
        /// </summary>
        protected string ControllerName
        {
            get
            {
                if (HttpContext.Current.Items[MvcVars.CONTROLLER_CIKEY] != null)
                {
                    return HttpContext.Current.Items[MvcVars.CONTROLLER_CIKEY].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 获得方法名称
        /// </summary>
        protected string ActionName
        {
            get
            {
                if (HttpContext.Current.Items[MvcVars.ACTION_CIKEY] != null)
                {
                    return HttpContext.Current.Items[MvcVars.ACTION_CIKEY].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 获得或设置视图上下文
        /// </summary>
        public MvcViewData ViewData
        {
            get
            {
                return MvcViewData.Get();
            }
            set
            {
                MvcViewData.Set(value);
            }
        }

        #endregion
    }
}
