/*
 * Reports facts about the SQLite database for the data layer: a short version label, a clock
 * offset fixed at zero, and the size of the database file. Version text comes from
 * SQLiteConnection.SQLiteVersion, and the file is found by joining the SQLiteDbFile app setting to
 * the application base directory.
 */
using System;
using System.IO;
using System.Configuration;
using System.Data.SQLite;
using Gallery.Contract;
using Gallery.Entity;
using CALVOVIA.Model;
using CALVOVIA.Utilities;
using CALVOVIA.DataAccess;

namespace Gallery.SQLiteDataProvider
{
    /// <summary>
    /// 数据访问类:数据库
    /// </summary>
    public class DbDao : IDbDao
    {
        /// <summary>
        /// Runs once, before the first use of DbDao, and sets the static
        /// SQLiteQuery.RecordQueryTimes flag for every later query in the process.
        /// </summary>
        static DbDao()
        {
            SQLiteQuery.RecordQueryTimes = true;
        }

        #region GetDatabaseVersion 获得数据库版本

        /// <summary>
        /// 获得数据库版本
        /// </summary>
        /// <returns></returns>
        public string GetDatabaseVersion()
        {
            var databaseVersion = string.Empty;

            using (var dbQuery = new SQLiteQuery())
            {
                var dllVersion = SQLiteConnection.SQLiteVersion;
                string firstVersion;
                // Keeps only the text before the first dot, so a value of the form
                // major.minor.patch yields "SQLite " plus the major part; a string with no dot is
                // used whole.
                if (dllVersion.IndexOf(".") > -1)
                {
                    firstVersion = dllVersion.Substring(0, dllVersion.IndexOf("."));
                }
                else
                {
                    firstVersion = dllVersion;
                }

                databaseVersion = "SQLite " + firstVersion;
            }

            return databaseVersion;
        }

        #endregion

        #region GetTimeIntervalBetweenAppAndDb 获取应用与数据库间的时间差(单位:分钟)

        /// <summary>
        /// 获取应用与数据库间的时间差(单位:分钟)
        /// </summary>
        /// <returns></returns>
        public double GetTimeIntervalBetweenAppAndDb()
        {
            var interval = 0.0;

            //SQLite是本地单文件数据库, 与应用使用同一时钟, 所以时间差始终为0

            return interval;
        }

        #endregion

        #region GetDataBaseInfo 获得数据库信息

        /// <summary>
        /// 获得数据库信息
        /// </summary>
        /// <returns></returns>
        public DatabaseInfo GetDataBaseInfo()
        {
            var dataBaseInfo = new DatabaseInfo();

            using (var dbQuery = new SQLiteQuery())
            {
                // Path.Combine returns the setting itself when it is an absolute path and throws
                // when the setting is missing. When the file does not exist, DataSize keeps its
                // default.
                var dbPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["SQLiteDbFile"]);
                var dbFileInfo = new FileInfo(dbPath);
                if (dbFileInfo.Exists)
                {
                    dataBaseInfo.DataSize = dbFileInfo.Length;
                }

                dataBaseInfo.LogSize = 0L;
                dataBaseInfo.Version = "SQLite " + SQLiteConnection.SQLiteVersion;
            }

            return dataBaseInfo;
        }

        #endregion
    }
}
