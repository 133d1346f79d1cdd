/*
 * Holds the view result and model for one request in HttpContext.Items. Get creates and stores one
 * on first use, so later calls in the same request see the same object. Both methods need
 * HttpContext.Current.
 */
using System.Web;
using CALVOVIA.MVC;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 视图上下文，每个请求一个，保存在 HttpContext.Items 中
    /// </summary>
    public class MvcViewData
    {
        public ActionResult ViewResult { get; set; }

        public object Model { get; set; }

        public static MvcViewData Get()
        {
            MvcViewData viewData = HttpContext.Current.Items[MvcVars.VIEW_DATA_CIKEY] as MvcViewData;
            if (viewData == null)
            {
                viewData = new MvcViewData();
                Set(viewData);
            }
            return viewData;
        }

        public static void Set(MvcViewData viewData)
        {
            HttpContext.Current.Items[MvcVars.VIEW_DATA_CIKEY] = viewData;
        }
    }
}
