/*
 * Builds pager HTML from a page index, page size and record count, which are often taken from a
 * PagerInfo. ToString writes NoDataInfo when there are no records. Otherwise it writes CountInfo,
 * followed by one entry per page: the current page as a span and every other page as a link built
 * from UrlFormat.
 */
using System.Text;
using System.Web;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 分页控件：在视图中输出为页码链接（&lt;%= pager %&gt;），UrlFormat 中的 {0} 为页码
    /// </summary>
    public class XPager
    {
        public XPager(PagerInfo pagerInfo)
            : this(pagerInfo.PageIndex, pagerInfo.PageSize, pagerInfo.RecordCount ?? 0)
        {
        }

        public XPager(int pageIndex, int pageSize, int recordCount)
        {
            PageIndex = pageIndex;
            PageSize = pageSize;
            RecordCount = recordCount;
        }

        public string ID { get; set; }

        [XJSONColumn]
        public int PageIndex { get; private set; }

        [XJSONColumn]
        public int PageSize { get; private set; }

        [XJSONColumn]
        public int RecordCount { get; private set; }

        [XJSONColumn]
        public int PageCount
        {
            // Ceiling division: 25 records at 10 per page gives (25 + 9) / 10 = 3; a page size of
            // 0 or less gives 0 pages.
            get { return PageSize > 0 ? (RecordCount + PageSize - 1) / PageSize : 0; }
        }

        [XJSONColumn]
        public string UrlFormat { get; set; }

        public string CountInfo { get; set; }

        public string NoDataInfo { get; set; }

        public override string ToString()
        {
            StringBuilder html = new StringBuilder("<div class=\"pager\"" + (string.IsNullOrEmpty(ID) ? "" : " id=\"" + ID + "\"") + ">");
            if (RecordCount <= 0)
            {
                html.Append(HttpUtility.HtmlEncode(NoDataInfo));
            }
            else
            {
                html.Append(HttpUtility.HtmlEncode(CountInfo));
                for (int page = 1; page <= PageCount; page++)
                {
                    if (page == PageIndex)
                    {
                        html.Append(" <span>" + page + "</span>");
                    }
                    else
                    {
                        // UrlFormat "list.aspx?page={0}" gives the href "list.aspx?page=3" for
                        // page 3; the URL is attribute-encoded.
                        html.Append(" <a href=\"" + HttpUtility.HtmlAttributeEncode(string.Format(UrlFormat, page)) + "\">" + page + "</a>");
                    }
                }
            }
            return html.Append("</div>").ToString();
        }
    }
}
