/*
 * Flags that select field groups when filling an entity; only None is defined.
 */
using System;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 读取实体时选用的字段组
    /// </summary>
    [Flags]
    public enum DataReaderFields
    {
        None = 0
    }
}
