/*
 * Names the data table that a class maps to.
 */
using System;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 数据表名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class XDataTableAttribute : Attribute
    {
        public string TableName { get; set; }
    }
}
