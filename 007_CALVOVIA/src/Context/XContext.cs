/*
 * Gives one XContext per web request, stored in HttpContext.Items under "xt-context", and one per
 * thread when there is no HttpContext. Current creates it on first access, so every business
 * object in a request shares the same InfoPot. It also holds a per-request query counter and a
 * stopwatch.
 */
using System;
using System.Diagnostics;
using System.Web;

namespace CALVOVIA.Context
{
    /// <summary>
    /// 请求上下文：请求内保存在 HttpContext.Items 中，请求外每个线程一个
    /// </summary>
    public class XContext
    {
        private const string CONTEXT_CIKEY = "xt-context";

        /// <summary>
        /// ThreadStatic gives each thread its own context, which lives as long as the thread, so
        /// its InfoPot keeps entries across uses.
        /// </summary>
        [ThreadStatic]
        private static XContext _threadContext;

        private Stopwatch _pageProcessWatch = new Stopwatch();

        public XContext()
        {
            InfoPot = new InfoPot();
        }

        public static XContext Current
        {
            get
            {
                HttpContext httpContext = HttpContext.Current;
                if (httpContext == null)
                {
                    return _threadContext ?? (_threadContext = new XContext());
                }
                XContext context = httpContext.Items[CONTEXT_CIKEY] as XContext;
                if (context == null)
                {
                    context = new XContext();
                    httpContext.Items[CONTEXT_CIKEY] = context;
                }
                return context;
            }
        }

        /// <summary>
        /// 本次请求执行的查询次数
        /// </summary>
        public int QueryTimes { get; set; }

        public InfoPot InfoPot { get; private set; }

        /// <summary>
        /// 开始计时本次请求的处理时间
        /// </summary>
        public void StartPageProcessWatch()
        {
            _pageProcessWatch.Restart();
        }
    }
}
