/*
 * Database details returned by IDbDao.GetDataBaseInfo: data and log sizes, and the version text.
 */
namespace Gallery.Entity
{
    /// <summary>
    /// 数据库信息：数据和日志的大小（字节）及版本
    /// </summary>
    public class DatabaseInfo
    {
        public long DataSize { get; set; }

        public long LogSize { get; set; }

        public string Version { get; set; }
    }
}
