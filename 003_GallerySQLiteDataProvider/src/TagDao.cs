/*
 * Reads tags from the SQLite Tag table and keeps the PostTag link table and each tag's PostCount
 * in step. Tag names are inserted only when absent, and post-tag links are added or removed per
 * post. After each link change, the count of public posts for every touched tag is recomputed from
 * PostTag joined with Post. SavePostTags runs all its statements in one transaction on a
 * SQLiteSession, while the other methods each use a standalone SQLiteQuery.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using Gallery.Contract;
using Gallery.Entity;
using CALVOVIA.DataAccess;
using CALVOVIA.Utilities;

namespace Gallery.SQLiteDataProvider
{
  /// <summary>
  /// Tag SQLite 数据提供者
  /// </summary>
  public class TagDao : ITagDao
  {
    #region ITagDao 成员

    /// <summary>
    /// 获取符合指定标签名称的所有标签实体
    /// </summary>
    /// <param name="tagNames">标签名称列表</param>
    public List<Tag> GetTagList(IEnumerable<string> tagNames)
    {
      List<Tag> result = null;

      using (SQLiteQuery xq = new SQLiteQuery())
      {
        List<string> paramNames = new List<string>();

        if (tagNames != null)
        {
          foreach (string name in tagNames)
          {
            // Each name gets its own numbered parameter, so ["cat", "dog"] gives IN
            // (@Name0,@Name1) and no name is ever placed in the SQL text.
            string paramName = "@Name" + paramNames.Count;
            paramNames.Add(paramName);
            xq.CreateParameter<string>(paramName, name, DbType.String);
          }
        }

        // With null or no names the list is empty, SQLite treats IN () as false, and no rows
        // match.
        string sql = string.Format("SELECT * FROM [Tag] WHERE [Name] IN ({0})", string.Join(",", paramNames));

        result = xq.QueryForEntityList<Tag>(sql);
      }
      return result;
    }

    /// <summary>
    /// 根据标签ID，返回标签列表
    /// </summary>
    /// <param name="tagIds">标签ID列表</param>
    public List<Tag> GetTagList(string tagIds)
    {
      List<Tag> result = null;

      List<int> ids = new List<int>();
      if (tagIds != null)
      {
        foreach (string part in tagIds.Split(','))
        {
          int id;
          // Parts that are not integers are skipped, so "3, 5,x,7" yields IDs 3, 5 and 7. Only
          // parsed integers reach the SQL text.
          if (int.TryParse(part.Trim(), out id))
            ids.Add(id);
        }
      }

      string sql = string.Format("SELECT * FROM [Tag] WHERE [TagId] IN ({0})", string.Join(",", ids));

      using (SQLiteQuery xq = new SQLiteQuery())
      {
        result = xq.QueryForEntityList<Tag>(sql);
      }
      return result;
    }

    /// <summary>
    /// 获取所有标签
    /// </summary>
    public List<Tag> GetAllTags()
    {
      List<Tag> result = null;

      string sql = "SELECT * FROM [Tag]";

      using (SQLiteQuery xq = new SQLiteQuery())
      {
        result = xq.QueryForEntityList<Tag>(sql);
      }
      return result;
    }

    /// <summary>
    /// 保存标签名称集合
    /// </summary>
    /// <param name="tagNames">标签名称集合</param>
    /// <returns>返回更改的行数</returns>
    public int SaveTagNames(IEnumerable<string> tagNames)
    {
      int result = 0;

      // tagNames must not be null, because foreach over null throws before any row is written.
      foreach (string name in tagNames)
      {
        // The NOT EXISTS guard turns the insert into a no-op for a name already present, which
        // adds 0 to the total. For example, ["a","b"] with "a" already stored returns 1.
        string sql = "INSERT INTO [Tag] ([Name], [PostCount]) SELECT @Name, 0 WHERE NOT EXISTS (SELECT 1 FROM [Tag] WHERE [Name] = @Name)";

        try
        {
          using (SQLiteQuery xq = new SQLiteQuery())
          {
            xq.CreateParameter<string>("@Name", name, DbType.String);

            result += xq.ExecuteNonQuery(sql);
          }
        }
        catch (Exception exc)
        {
          // A failing name is logged and skipped. Names inserted before it stay, since each name
          // uses its own query without a transaction.
          LogHelper.WriteLog(exc, string.Format("SQL:{0}", sql));
        }
      }

      return result;
    }

    /// <summary>
    /// 保存文章与标签的对应关系到 PostTag 表，
    /// 并根据文章的审核状态更新 Tag 表中相应标签的 PostCount 字段值
    /// </summary>
    /// <param name="postId">文章的ID</param>
    /// <param name="tagIds">标签的ID集合</param>
    /// <param name="removeTagIds">保存应被删除的标签ID集合</param>
    /// <returns>
    /// 返回更改的行数
    /// </returns>
    public int SavePostTags(int postId, IEnumerable<int> tagIds, IEnumerable<int> removeTagIds)
    {
      int result = 0;

      string insertSQL = string.Empty;
      string updateSQL = string.Empty;

      foreach (int tagId in tagIds)
      {
        // Tag IDs are integers formatted into the text. The NOT EXISTS check keeps a single link
        // per tag and post, even across repeated calls.
        insertSQL += string.Format("INSERT INTO [PostTag] ([TagId], [PostId]) SELECT {0}, @PostId WHERE NOT EXISTS (SELECT 1 FROM [PostTag] WHERE [TagId] = {0} AND [PostId] = @PostId);", tagId);
        // PostCount is recomputed from scratch, counting only linked posts whose Status is public,
        // rather than adjusted by one. This keeps it right even when a post's status has changed.
        updateSQL += string.Format("UPDATE [Tag] SET [PostCount] = (SELECT COUNT(*) FROM [PostTag] AS PT INNER JOIN [Post] AS P ON PT.[PostId] = P.[PostId] WHERE PT.[TagId] = {0} AND P.[Status] = @PublicPostStatus) WHERE [TagId] = {0};", tagId);
      }

      foreach (int tagId in removeTagIds)
      {
        // Removals join the same script as the inserts, so every link change runs before any count
        // update. For example, tagIds {3,5} with removeTagIds {7} adds links 3 and 5, deletes link
        // 7, then recomputes counts for 3, 5 and 7.
        insertSQL += string.Format("DELETE FROM [PostTag] WHERE [TagId] = {0} AND [PostId] = @PostId;", tagId);
        updateSQL += string.Format("UPDATE [Tag] SET [PostCount] = (SELECT COUNT(*) FROM [PostTag] AS PT INNER JOIN [Post] AS P ON PT.[PostId] = P.[PostId] WHERE PT.[TagId] = {0} AND P.[Status] = @PublicPostStatus) WHERE [TagId] = {0};", tagId);
      }

      using (SQLiteSession xs = new SQLiteSession())
      {
        using (SQLiteTransaction tran = xs.BeginTransaction())
        {
          try
          {
            using (SQLiteQuery xq = xs.CreateQuery())
            {
              xq.CreateParameter<int>("@PostId", postId, DbType.Int32);
              xq.CreateParameter<int>("@PublicPostStatus", (int)PostStatus.Public, DbType.Int32);

              result += xq.ExecuteNonQuery(insertSQL);
              // The update script runs second so the counts see the links just added or deleted.
              result += xq.ExecuteNonQuery(updateSQL);

              // Commits only after both scripts succeed. On any error the links and counts roll
              // back together, and 0 is returned.
              xs.CommitTransaction();
            }
          }
          catch (Exception exc)
          {
            // The rollback undoes both scripts together. Only the insert script text goes to the
            // log.
            xs.RollbackTransaction();
            result = 0;
            LogHelper.WriteLog(exc, string.Format("SQL:{0}", insertSQL));
          }
        }
      }

      return result;
    }

    #endregion
  }
}
