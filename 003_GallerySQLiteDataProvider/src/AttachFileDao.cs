/*
 * Stores and reads attachment records in the SQLite AttachFile table. Each method opens its own
 * SQLiteQuery, binds values as named parameters, and disposes the query when done. Reads return
 * whatever the query helper maps. Writes catch any exception, log it with the SQL text, and report
 * failure as 0 or false. SaveAttachFilesToPost later reassigns TargetId for a batch of attachments
 * that are already inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Data;
using Gallery.Entity;
using Gallery.Contract;
using CALVOVIA.DataAccess;
using CALVOVIA.Utilities;

namespace Gallery.SQLiteDataProvider
{
  public class AttachFileDao : IAttachFileDao
  {
    #region IAttachFileDao Members

    /// <summary>
    /// 获取附件实体
    /// </summary>
    /// <param name="attachFileId">附件文件的ID</param>
    public AttachFile GetAttachFile(int attachFileId)
    {
      AttachFile result = null;

      // LIMIT 1 keeps the lookup to at most one row, matched exactly through the bound @AttachId
      // parameter.
      string sql = "SELECT * FROM [AttachFile] WHERE [AttachId] = @AttachId LIMIT 1";

      using (SQLiteQuery xq = new SQLiteQuery())
      {
        xq.CreateParameter<int>("@AttachId", attachFileId, DbType.Int32);

        result = xq.QueryForEntity<AttachFile>(sql);
      }

      return result;
    }

    /// <summary>
    /// 获取指定 ID 的附件列表
    /// </summary>
    /// <param name="targetId">目标实体 ID</param>
    public List<AttachFile> GetAttachFileList(int targetId)
    {
      List<AttachFile> result = null;

      // Rows of every belong type for the target come back in ascending AttachId order; the
      // overload below narrows the result to one type.
      string sql = "SELECT * FROM [AttachFile] WHERE [TargetId] = @TargetId ORDER BY [AttachId] ASC";

      using (SQLiteQuery xq = new SQLiteQuery())
      {
        xq.CreateParameter<int>("@TargetId", targetId, DbType.Int32);

        result = xq.QueryForEntityList<AttachFile>(sql);
      }

      return result;
    }

    /// <summary>
    /// 获取指定 ID 的附件列表
    /// </summary>
    /// <param name="targetId">目标实体 ID</param>
    /// <param name="type">附件类型</param>
    public List<AttachFile> GetAttachFileList(int targetId, AttachBelongTypes type)
    {
      List<AttachFile> result = null;

      string sql = "SELECT * FROM [AttachFile] WHERE [TargetId] = @TargetId AND [BelongType] = @Type ORDER BY [AttachId] ASC";

      using (SQLiteQuery xq = new SQLiteQuery())
      {
        xq.CreateParameter<int>("@TargetId", targetId, DbType.Int32);
        // The enum is bound as its integer value, so it matches BelongType only if the stored
        // column holds that same number, as AddAttachFile writes it.
        xq.CreateParameter<int>("@Type", (int)type, DbType.Int32);

        result = xq.QueryForEntityList<AttachFile>(sql);
      }

      return result;
    }

    /// <summary>
    /// 插入附件文件。
    /// </summary>
    /// <param name="attachFile">附加实体</param>
    public int AddAttachFile(AttachFile attachFile)
    {
      int result = 0;

      // Both statements run in one call. The second returns the rowid SQLite gave the row just
      // inserted, and that rowid becomes the new AttachId.
      string sql = @"
INSERT INTO [AttachFile]([MD5], [Size], [FileExt], [Name], [Path], [BelongType], [TargetId]) VALUES (@MD5, @Size, @FileExt, @Name, @Path, @BelongType, @TargetId);
SELECT LAST_INSERT_ROWID();";

      try
      {
        using (SQLiteQuery xq = new SQLiteQuery())
        {
          xq.CreateParameter<string>("@MD5", attachFile.MD5, DbType.String);
          xq.CreateParameter<long>("@Size", attachFile.Size, DbType.Int64);
          xq.CreateParameter<string>("@FileExt", attachFile.FileExt, DbType.String);
          xq.CreateParameter<string>("@Name", attachFile.Name, DbType.String);
          xq.CreateParameter<string>("@Path", attachFile.Path, DbType.String);
          xq.CreateParameter<byte>("@BelongType", (byte)attachFile.BelongType, DbType.Byte);
          xq.CreateParameter<int>("@TargetId", attachFile.TargetId, DbType.Int32);

          result = xq.ExecuteScalar<int>(sql, 0);

          // Writing the id back lets the caller keep using the same entity with its new key. If
          // the insert throws, this line is skipped and AttachId keeps its old value.
          attachFile.AttachId = result;
        }
      }
      catch (Exception exc)
      {
        // The failure is logged with the SQL text and reported as 0, which callers must read as
        // "nothing inserted".
        LogHelper.WriteLog(exc, string.Format("SQL:{0}", sql));
        result = 0;
      }

      return result;
    }

    /// <summary>
    /// 修改附件的文件名
    /// </summary>
    /// <param name="attachId">附件的ID</param>
    /// <param name="name">新名称</param>
    public bool RenameAttachFile(int attachId, string name)
    {
      bool result = false;

      string sql = "UPDATE [AttachFile] SET [Name] = @Name WHERE [AttachId] = @AttachId";

      try
      {
        using (SQLiteQuery xq = new SQLiteQuery())
        {
          xq.CreateParameter<int>("@AttachId", attachId, DbType.Int32);
          xq.CreateParameter<string>("@Name", name, DbType.String);

          // The result is true only when a row changed. An unknown attachId and a database error
          // both give false, and the caller cannot tell them apart.
          result = xq.ExecuteNonQuery(sql) > 0;
        }
      }
      catch (Exception exc)
      {
        LogHelper.WriteLog(exc, string.Format("SQL:{0}", sql));
        result = false;
      }

      return result;
    }

    /// <summary>
    /// 删除指定附件
    /// </summary>
    /// <param name="attachFileId">附件的Id</param>
    public bool DeleteAttachFile(int attachFileId)
    {
      bool result = false;

      string sql = "DELETE FROM [AttachFile] WHERE [AttachId] = @AttachId";

      try
      {
        using (SQLiteQuery xq = new SQLiteQuery())
        {
          xq.CreateParameter<int>("@AttachId", attachFileId, DbType.Int32);

          // As with rename, false covers both an id with no row and a logged exception.
          result = xq.ExecuteNonQuery(sql) > 0;
        }
      }
      catch (Exception exc)
      {
        LogHelper.WriteLog(exc, string.Format("SQL:{0}", sql));
        result = false;
      }

      return result;
    }

    /// <summary>
    /// 将指定附件集合保存到指定目标实体
    /// </summary>
    /// <param name="attachFileIds">附件ID集合</param>
    /// <param name="targetId">目标实体的ID</param>
    /// <returns>如果操作成功则返回true，否则返回 false</returns>
    public bool SaveAttachFilesToPost(IEnumerable<int> attachFileIds, int targetId)
    {
      bool result = false;

      // The IDs are integers, so the joined text placed into the IN list holds only numbers.
      // TargetId is still bound as a parameter.
      string ids = StringHelper.Join(attachFileIds);

      string sql = string.Format("UPDATE [AttachFile] SET [TargetId] = @TargetId WHERE [AttachId] IN ({0})", ids);

      try
      {
        using (SQLiteQuery xq = new SQLiteQuery())
        {
          xq.CreateParameter<int>("@TargetId", targetId, DbType.Int32);

          // The result is true when at least one listed attachment moved. IDs with no row are
          // ignored, so IDs {4, 9} with only 4 present still return true.
          result = xq.ExecuteNonQuery(sql) > 0;
        }
      }
      catch (Exception exc)
      {
        LogHelper.WriteLog(exc, string.Format("SQL:{0}", sql));
        result = false;
      }

      return result;
    }

    #endregion
  }
}
