using System.Text;
using System.Web;
using CALVOVIA.Model;

namespace CALVOVIA.MVC
{
    /// <summary>
    /// 控制器抽象类。
    /// </summary>
    public abstract class ControllerBase
    {
        #region Protected Properties

        /// <summary>
        /// 获得 HTTP 请求。
        /// </summary>
        protected HttpRequest Request
        {
            get
            {
                return HttpContext.Current.Request;
            }
        }

        /// <summary>
        /// 获得 HTTP 响应。
        /// </summary>
        protected HttpResponse Response
        {
            get
            {
                return HttpContext.Current.Response;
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

        #endregion

        #region Protected Method

        /// <summary>
        /// 回来 ActionResult 对象。下面的代码返回的 ViewResult 类型的对象
        /// return View (viewName, model);
        /// </summary>
        /// <returns></returns>
        protected ActionResult View()
        {
            // With no view name, the route handler falls back to the action name when it builds
            // the view path.
            ActionResult result = new ActionResult();
            return result;
        }

        /// <summary>
        /// 回来 ActionResult 对象。下面的代码返回的 ViewResult 类型的对象
        /// return View (viewName, model);
        /// </summary>
        /// <returns></returns>
        protected ActionResult View(string viewName)
        {
            ActionResult result = new ActionResult(viewName);
            return result;
        }

        /// <summary>
        /// 回来 ActionResult 对象。下面的代码返回的 ViewResult 类型的对象
        /// return View (viewName, model);
        /// </summary>
        /// <returns></returns>
        protected ActionResult View(object model)
        {
            ActionResult result = new ActionResult(model);
            return result;
        }

        /// <summary>
        /// 回来 ActionResult 对象。下面的代码返回的 ViewResult 类型的对象
        /// return View (viewName, model);
        /// </summary>
        /// <returns></returns>
        protected ActionResult View(string viewName, object model)
        {
            ActionResult result = new ActionResult(viewName, model);
            return result;
        }

        /// <summary>
        /// 回来 JSON 格式的响应。编码使用 UTF-8。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected JsonResult Json(object data)
        {
            // UTF-8 is set here, and the JsonResult callback also falls back to UTF-8 when
            // Encoding is null.
            JsonResult result = new JsonResult();
            result.Data = data;
            result.Encoding = Encoding.UTF8;

            return result;
        }

        /// <summary>
        /// 回来 JSON 格式的响应。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected JsonResult Json(object data, Encoding encoding)
        {
            // A null encoding is allowed; the output callback replaces it with UTF-8 at write
            // time.
            JsonResult result = new JsonResult();
            result.Data = data;
            result.Encoding = encoding;

            return result;
        }

        #endregion

        #region Protected Fields

        /// <summary>
        /// 页面辅助对象
        /// </summary>
        protected PageHelper Helper = new PageHelper();

        #endregion
    }
}
