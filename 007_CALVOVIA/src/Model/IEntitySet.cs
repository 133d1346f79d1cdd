/*
 * Lets code fill any entity from a reader without knowing its type.
 */
namespace CALVOVIA.Model
{
    /// <summary>
    /// 可由数据读取器填充的实体
    /// </summary>
    public interface IEntitySet
    {
        void SetProperty(DataReaderWrap xReader, DataReaderFields fields);
    }
}
