/*
 * Answers whether the request carries a valid admin login cookie, by checking that
 * AdminBo.GetLoginAdmin returns a manager.
 */
using System.Web;
using Gallery.BLL;

namespace Gallery.ActionFilters
{
    /// <summary>
    /// 权限过滤
    /// </summary>
    public class AuthorisationFilter
    {
        /// <summary>
        /// 当前请求是否由已登录的管理员发出
        /// </summary>
        public static bool CheckIsLogin(HttpContext context)
        {
            return AdminBo.New.GetLoginAdmin(context) != null;
        }
    }
}
