/*
 * Base for each info a business object records: a numeric code and its display text.
 */
namespace CALVOVIA.Context
{
    /// <summary>
    /// 业务信息（如失败原因）：代码和文本
    /// </summary>
    public abstract class SimpleInfo
    {
        public abstract int InfoCode { get; }

        public abstract string Text { get; }
    }
}
