/*
 * Stores each settings class as one row of the Setting table, keyed by the class's full type name,
 * with the object serialized to XML in the Data column. GetSetting<T> reads that row and
 * deserializes it. SaveSetting<T> serializes the object and hands a Setting entity to the private
 * SaveSetting, which updates the row if one exists for the type and inserts one otherwise.
 */
using System;
using System.Data;
using CALVOVIA.DataAccess;
using CALVOVIA.Model;
using CALVOVIA.Utilities;
using Gallery.Contract;
using Gallery.Entity;

namespace Gallery.SQLiteDataProvider
{
    /// <summary>
    /// 数据访问类:设置
    /// </summary>
    public class SettingDao : ISettingDao
    {
        #region GetSetting 获取指定类型的设置实体

        /// <summary>
        /// 获取指定类型的设置实体
        /// </summary>
        /// <typeparam name="T">设置实体类型</typeparam>
        /// <returns></returns>
        public T GetSetting<T>() where T : SettingBase, new()
        {
            // Lookups use the full type name, so two settings classes with the same short name in
            // different namespaces keep separate rows.
            var type = typeof(T).FullName;
            var sql = "SELECT * FROM [Setting] WHERE [Type] = @Type LIMIT 1";

            Setting setting = null;
            using (var dbQuery = new SQLiteQuery())
            {
                dbQuery.CreateParameter("@Type", type, DbType.String);

                using (var reader = dbQuery.ExecuteReader(sql))
                {
                    if (reader.Next)
                    {
                        setting = new Setting(reader);
                    }
                }
            }

            if (setting == null)
            {
                // When no row is stored, the method returns null rather than a new T with default
                // values.
                return null;
            }
            else
            {
                var settingObj = XmlHelper.DeSerializeClass<T>(setting.Data);
                return settingObj;
            }
        }

        #endregion

        #region SaveSetting 保存指定类型的设置实体

        /// <summary>
        /// 保存指定类型的设置实体
        /// </summary>
        /// <typeparam name="T">设置实体类型</typeparam>
        /// <param name="settingObj">设置实体</param>
        /// <returns></returns>
        public bool SaveSetting<T>(T settingObj) where T : SettingBase, new()
        {
            var result = false;

            try
            {
                var settingData = XmlHelper.SerializeClass<T>(settingObj);

                var setting = new Setting();
                // A null or empty serialization result is treated as failure, and nothing is
                // written.
                if (!string.IsNullOrEmpty(settingData))
                {
                    // Name holds the short class name; Type, the full name, is the column every
                    // lookup and update matches on.
                    setting.Name = typeof(T).Name;
                    setting.Type = typeof(T).FullName;
                    setting.Data = settingData;

                    result = SaveSetting(setting);
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 保存设置实体
        /// </summary>
        /// <param name="setting">设置实体</param>
        /// <returns></returns>
        private bool SaveSetting(Setting setting)
        {
            // There is no try block here; this method is only called from SaveSetting<T>, whose
            // catch logs any database exception and returns false.
            var result = false;
            var checkSql = "SELECT * FROM [Setting] WHERE [Type] = @CheckType LIMIT 1";
            using (var dbQuery = new SQLiteQuery())
            {
                dbQuery.CreateParameter("@CheckType", setting.Type, DbType.String);

                bool isExisted = false;
                // The existence check and the write share one SQLiteQuery. The check decides
                // between UPDATE and INSERT, so repeated saves of one type rewrite its row.
                using (var reader = dbQuery.ExecuteReader(checkSql))
                {
                    if (reader.Next)
                    {
                        isExisted = true;
                    }
                }

                string sql;
                if (isExisted)
                {
                    sql = "UPDATE [Setting] SET [Name] = @Name, [Data] = @Data WHERE [Type] = @Type";
                }
                else
                {
                    sql = "INSERT INTO [Setting]([Name], [Type], [Data]) VALUES(@Name, @Type, @Data)";
                }

                dbQuery.CreateParameter("@Type", setting.Type, DbType.String);
                dbQuery.CreateParameter("@Name", setting.Name, DbType.String);
                dbQuery.CreateParameter("@Data", setting.Data, DbType.String);

                var count = dbQuery.ExecuteNonQuery(sql);
                // True when the UPDATE or INSERT touched at least one row.
                result = count > 0;
            }

            return result;
        }

        #endregion
    }
}
