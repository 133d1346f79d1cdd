/*
 * Outcome of a page action as reported in PageActionResult.Result.
 */
namespace CALVOVIA.Model
{
    /// <summary>
    /// 页面动作结果类型
    /// </summary>
    public enum PageActionResultType
    {
        Success,
        Failed,
        Error,
        Exception
    }
}
