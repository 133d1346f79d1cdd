using System.Text;
using System.Web;
using CALVOVIA.Utilities;

namespace CALVOVIA.MVC
{
    /// <summary>
    /// JSON 处理结果，在 虚路径 中向 HttpContext 对象写入 JSON 字符串
    /// </summary>
    public class JsonResult : HandlerResult
    {
        #region Public Methods

        /// <summary>
        /// 初始化 JsonResult 对象，设置输出 JSON 的回调函数
        /// </summary>
        public JsonResult()
        {            
            // Json 结果                
            ContextMethod = (context) =>
            {
                // Encoding is read when the callback runs, not at construction, so it can be
                // changed after the object is created.
                if (Encoding == null)
                {
                    Encoding = Encoding.UTF8;
                }
                
                string jsonString = JsonHelper.ConvertToJSON(Data);                

                // Content type is set before Write so that it takes effect before any output is
                // sent.
                context.Response.ContentType = "application/json";
                context.Response.ContentEncoding = Encoding;
                context.Response.Write(jsonString);                
            };
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 获得或设置数据对象
        /// </summary>
        public object Data
        {
            get;
            set;
        }

        /// <summary>
        /// 获得或设置输出编码
        /// </summary>
        public Encoding Encoding
        {
            get;
            set;
        }

        /// <summary>
        /// 供虚路径页面使用
        /// </summary>
        public override MvcContextHandler ContextMethod
        {
            get;
            protected internal set;
        }

        #endregion
    }
}
