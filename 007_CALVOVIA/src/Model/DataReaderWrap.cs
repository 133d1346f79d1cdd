/*
 * Wraps an IDataReader so that entities can read typed values by column name; subclasses supply
 * the conversion in the index-based Get. Dispose disposes the wrapped reader.
 */
using System;
using System.Data;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 数据读取器包装：按列名读取带类型的值
    /// </summary>
    public abstract class DataReaderWrap : IDisposable
    {
        protected DataReaderWrap(IDataReader reader)
        {
            InnerReader = reader;
        }

        public IDataReader InnerReader { get; private set; }

        /// <summary>
        /// 前进到下一行，没有更多行时为 false
        /// </summary>
        public bool Next
        {
            // Each read of Next moves the reader one row, so read it once per loop step.
            get { return InnerReader.Read(); }
        }

        public T Get<T>(string name)
        {
            return Get<T>(name, default(T));
        }

        public T Get<T>(string name, T defaultValue)
        {
            return (T)Get(InnerReader.GetOrdinal(name), defaultValue, typeof(T));
        }

        public abstract object Get(int index, object defaultValue, Type resultType);

        public void Dispose()
        {
            InnerReader.Dispose();
        }
    }
}
