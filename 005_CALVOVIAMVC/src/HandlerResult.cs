using System.Web;
using CALVOVIA.Model;

namespace CALVOVIA.MVC
{
    /// <summary>
    /// 图片、JSON、XML 等处理结果，在 虚路径 中提供 HttpContext 对象的写入
    /// 如果希望直接向浏览器输出内容，而不需要常规的虚路径生成方式，利用此类即可实现。具体用法参考 JsonResult 类
    /// </summary>
    public class HandlerResult : ActionResult
    {
        #region Public Properties

        /// <summary>
        /// 供虚路径页面使用
        /// </summary>
        public virtual MvcContextHandler ContextMethod
        {
            // The setter is protected internal, so only subclasses or this assembly can supply the
            // output callback.
            get;
            protected internal set;
        }

        #endregion
    }
}
