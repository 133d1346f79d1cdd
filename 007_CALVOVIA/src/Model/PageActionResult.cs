/*
 * Result of a page action returned as JSON: outcome type, message, optional Data and a status
 * code. All four properties are marked XJSONColumn, and ToJSON serializes the object through
 * JsonHelper.
 */
using CALVOVIA.Utilities;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 页面动作（JSON）结果
    /// </summary>
    public class PageActionResult
    {
        public PageActionResult()
        {
        }

        public PageActionResult(PageActionResultType result, string message, int statusCode)
        {
            Result = result;
            Message = message;
            StatusCode = statusCode;
        }

        [XJSONColumn]
        public PageActionResultType Result { get; set; }

        [XJSONColumn]
        public string Message { get; set; }

        [XJSONColumn]
        public object Data { get; set; }

        [XJSONColumn]
        public int StatusCode { get; set; }

        public string ToJSON()
        {
            return JsonHelper.ConvertToJSON(this);
        }
    }
}
