/*
 * Reads database details: the version, the time difference between application and database, and
 * the data and log sizes.
 */
using Gallery.Entity;

namespace Gallery.Contract
{
    /// <summary>
    /// 数据库访问接口
    /// </summary>
    public interface IDbDao
    {
        string GetDatabaseVersion();

        double GetTimeIntervalBetweenAppAndDb();

        DatabaseInfo GetDataBaseInfo();
    }
}
