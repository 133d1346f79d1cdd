/*
 * Base for entities filled from a data reader or from a posted form. The fields overload ignores
 * the field selection and calls SetProperty(reader), unless a subclass overrides it.
 */
using System;
using System.Web;
using CALVOVIA.Utilities;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 实体基类
    /// </summary>
    [Serializable]
    public abstract class EntityBase<T> : IEntitySet where T : EntityBase<T>
    {
        public abstract void SetProperty(DataReaderWrap xReader);

        public virtual void SetProperty(DataReaderWrap xReader, DataReaderFields fields)
        {
            SetProperty(xReader);
        }

        /// <summary>
        /// 以同名表单字段填充属性
        /// </summary>
        public void LoadFromPostForm(HttpRequest request)
        {
            WebHelper.LoadFromPostForm(request, this);
        }
    }
}
