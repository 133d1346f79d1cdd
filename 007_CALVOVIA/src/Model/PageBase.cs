/*
 * Base page that gives derived pages request-parameter access through one PageHelper, plus paging
 * values and the site root path. PageIndex is read again from the query string on each access.
 */
using System.Web.UI;
using CALVOVIA.Common;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 页面基类：请求参数、分页参数和站点根路径
    /// </summary>
    public abstract class PageBase : Page
    {
        private PageHelper _helper = new PageHelper();

        protected PageHelper Helper
        {
            get { return _helper; }
        }

        /// <summary>
        /// 当前页码，取自查询字符串 page，默认 1
        /// </summary>
        protected int PageIndex
        {
            get { return Helper.GetInt("page", HttpMethod.Get, 1); }
        }

        /// <summary>
        /// 每页条数
        /// </summary>
        protected virtual int PageSize
        {
            // Derived pages override this to change the page size.
            get { return 10; }
        }

        protected string WebRoot
        {
            get { return Globals.RelativeWebRoot; }
        }
    }
}
