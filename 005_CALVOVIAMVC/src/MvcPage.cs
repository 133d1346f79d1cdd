/*
 * Base for .aspx views rendered after MvcRouteHandler has run the action. It reads the controller
 * and action names that the route handler stored in HttpContext.Items, returning an empty string
 * when the page was reached without that handler, and it exposes the view data.
 */
using System.Web;
using CALVOVIA.Model;

namespace CALVOVIA.MVC
{
    /// <summary>
    /// MvcPage 是 PageBase 的扩展。可以使用 MvcPage 去构建一个内嵌的 MVC 框架
    /// </summary>
    public abstract class MvcPage : PageBase
    {
        #region Protected Properties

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
        protected MvcViewData ViewData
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

        /// <summary>
        /// Read through ViewData on each access, so it returns the model that InitControllerData
        /// copied from the action's result into the current MvcViewData.
        /// </summary>
        protected object Model
        {
            get
            {
                return ViewData.Model;
            }
        }

        #endregion
    }
}
