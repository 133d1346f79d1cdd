namespace CALVOVIA.Model
{
    /// <summary>
    /// 有主键的实体
    /// </summary>
    public interface IPrimaryKey<T>
    {
        T GetKey();
    }
}
