using System;
using System.Web;

namespace CALVOVIA.Common
{
    /// <summary>
    /// 全局值
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// 站点根的相对路径，以 "/" 结尾，如 "/" 或 "/gallery/"
        /// </summary>
        public static string RelativeWebRoot
        {
            get { return (HttpRuntime.AppDomainAppVirtualPath ?? string.Empty).TrimEnd('/') + "/"; }
        }

        /// <summary>
        /// 写入数据库的最小日期
        /// </summary>
        public static readonly DateTime SQL_MIN_DATE_TIME = new DateTime(1753, 1, 1);

        /// <summary>
        /// 写入数据库的最大日期
        /// </summary>
        public static readonly DateTime SQL_MAX_DATE_TIME = new DateTime(9999, 12, 31, 23, 59, 59);
    }
}
