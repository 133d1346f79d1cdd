using System;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 输出到 JSON 的属性，Key 为空时以属性名为键
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XJSONColumnAttribute : Attribute
    {
        public string Key { get; set; }
    }
}
