/*
 * Paging input for a query; RecordCount may be null, and XPager treats null as 0.
 */
namespace CALVOVIA.Model
{
    /// <summary>
    /// 分页参数；RecordCount 由查询填入
    /// </summary>
    public class PagerInfo
    {
        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        public int? RecordCount { get; set; }
    }
}
