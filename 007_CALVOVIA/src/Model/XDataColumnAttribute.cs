/*
 * Maps a property to a data column; an empty Column means the property name is used.
 */
using System;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 数据列名，空时为属性名
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XDataColumnAttribute : Attribute
    {
        public string Column { get; set; }
    }
}
