/*
 * Stores and queries posts and keeps tag counts in step with post status. The list methods share
 * one pattern: a WHERE fragment is built once and reused by a paged SELECT, ordered by PublicTime
 * descending, and by a COUNT(*) query. Both queries run on the same SQLiteQuery, so parameters
 * bound once serve both statements, and the count goes into the caller's PagerInfo. Single-row
 * writes catch and log errors and return 0 or false. UpdatePostStatus and DeletePost run inside a
 * session transaction: they collect the post's tag ids first, then recount each tag's public posts
 * after the change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CALVOVIA.Model;
using CALVOVIA.DataAccess;
using CALVOVIA.Utilities;
using Gallery.Contract;
using Gallery.Entity;

namespace Gallery.SQLiteDataProvider
{
    /// <summary>
    /// 数据访问类:文章
    /// </summary>
    public class PostDao : IPostDao
    {
        #region GetPost 获得指定文章

        /// <summary>
        /// 获得指定文章
        /// </summary>
        /// <param name="postId">文章编号</param>
        /// <returns></returns>
        public Post GetPost(int postId)
        {
            Post model = null;
            var sql = "SELECT * FROM [Post] WHERE [PostId] = @PostId LIMIT 1";
            using (var dbQuery = new SQLiteQuery())
            {
                dbQuery.CreateParameter("@PostId", postId, DbType.Int32);

                using (var reader = dbQuery.ExecuteReader(sql))
                {
                    // Only the first row is read; when no post matches, the method returns null.
                    if (reader.Next)
                    {
                        model = new Post(reader);
                    }
                }
            }

            return model;
        }

        #endregion

        #region GetPostList 获得文章列表
        #region GetPostList 获得文章列表(所有文章)

        /// <summary>
        /// 获得文章列表(所有文章)
        /// </summary>
        /// <param name="status">文章状态(为NULL时,显示所有文章)</param>
        /// <param name="pagerInfo">分页类</param>
        /// <returns></returns>
        public List<Post> GetPostList(PostStatus? status, PagerInfo pagerInfo)
        {
            List<Post> list = null;

            // Restricts the list to Article and Gallery posts, so posts of any other PostType
            // never appear here.
            var whereCondition = " WHERE ([Type] = @ArticleType OR [Type] = @GalleryType) ";
            if (status != null)
            {
                // The status enum is written into the SQL as its integer: a status whose value is
                // 1 adds AND [Status] = 1. A null status leaves every status in.
                whereCondition += string.Format(" AND [Status] = {0} ", (int)status);
            }

            // Uses LIMIT offset,count with offset (PageIndex - 1) * PageSize, treating PageIndex
            // as 1-based. PageIndex 3 with PageSize 10 gives LIMIT 20,10, which is rows 21 to 30
            // in PublicTime order.
            var sqlList = string.Format("SELECT * FROM [Post] {2} ORDER BY [PublicTime] DESC LIMIT {0},{1}", (pagerInfo.PageIndex - 1) * pagerInfo.PageSize, pagerInfo.PageSize, whereCondition);
            var sqlCount = string.Format("SELECT COUNT(*) FROM [Post] {0}", whereCondition);
            using (var dbQuery = new SQLiteQuery())
            {
                // Post types are bound as parameters while the status is inlined; both queries
                // below read these bindings.
                dbQuery.CreateParameter("@ArticleType", (int)PostType.Article, DbType.Int32);
                dbQuery.CreateParameter("@GalleryType", (int)PostType.Gallery, DbType.Int32);

                list = dbQuery.QueryForEntityList<Post>(sqlList);
                // Unlike the other list methods, this overload always recounts, overwriting any
                // RecordCount the caller set.
                pagerInfo.RecordCount = dbQuery.ExecuteScalar<int>(sqlCount);
            }

            return list;
        }

        #endregion
        #region GetPostList 获得文章列表(指定类型)
        /// <summary>
        /// 获得文章列表(指定类型)
        /// </summary>
        /// <param name="status">文章状态(为NULL时,显示所有文章)</param>
        /// <param name="type">文章类型</param>
        /// <param name="pagerInfo">分页类</param>
        /// <returns></returns>
        public List<Post> GetPostList(PostStatus? status, PostType type, PagerInfo pagerInfo)
        {
            List<Post> list = null;
            // Filters on the single post type passed by the caller, which may be any PostType
            // value, not only Article or Gallery.
            var whereCondition = " WHERE [Type] = @Type ";
            if (status != null)
            {
                whereCondition += string.Format(" AND [Status] = {0} ", (int)status);
            }

            var sqlList = string.Format("SELECT * FROM [Post] {2} ORDER BY [PublicTime] DESC LIMIT {0},{1}", (pagerInfo.PageIndex - 1) * pagerInfo.PageSize, pagerInfo.PageSize, whereCondition);
            var sqlCount = string.Format("SELECT COUNT(*) FROM [Post] {0}", whereCondition);
            using (var dbQuery = new SQLiteQuery())
            {
                dbQuery.CreateParameter("@Type", (int)type, DbType.Int32);

                list = dbQuery.QueryForEntityList<Post>(sqlList);
                // The count runs only when RecordCount is null, so a caller paging through the
                // same filter can keep the total from the first page. The caller must clear
                // RecordCount when the filter changes, or the old total stays.
                if (!pagerInfo.RecordCount.HasValue)
                {
                    pagerInfo.RecordCount = dbQuery.ExecuteScalar<int>(sqlCount);
                }
            }

            return list;
        }

        #endregion
        #region GetPostList 获得文章列表(按标签)
        /// <summary>
        /// 获得文章列表(按标签)
        /// </summary>
        /// <param name="status">文章状态(为NULL时,显示所有文章)</param>
        /// <param name="tagId">标签编号</param>
        /// <param name="pagerInfo">分页类</param>
        /// <returns></returns>
        public List<Post> GetPostList(PostStatus? status, int tagId, PagerInfo pagerInfo)
        {
            List<Post> list = null;

            // Selects posts linked to the tag through PostTag, with no type filter, so posts of
            // every type carrying the tag are listed.
            var whereCondition = " WHERE [PostId] IN (SELECT PT.[PostId] FROM [PostTag] AS PT WHERE PT.[TagId] = @TagId) ";
            if (status != null)
            {
                whereCondition += string.Format(" AND [Status] = {0} ", (int)status);
            }

            var sqlList = string.Format("SELECT * FROM [Post] {2} ORDER BY [PublicTime] DESC LIMIT {0},{1}", (pagerInfo.PageIndex - 1) * pagerInfo.PageSize, pagerInfo.PageSize, whereCondition);
            var sqlCount = string.Format("SELECT COUNT(*) FROM [Post] {0}", whereCondition);
            using (var dbQuery = new SQLiteQuery())
            {
                dbQuery.CreateParameter("@TagId", tagId, DbType.Int32);

                list = dbQuery.QueryForEntityList<Post>(sqlList);
                // Same rule as the typed overload: an existing RecordCount is kept and the COUNT
                // query is skipped.
                if (!pagerInfo.RecordCount.HasValue)
                {
                    pagerInfo.RecordCount = dbQuery.ExecuteScalar<int>(sqlCount);
                }
            }

            return list;
        }
        #endregion
        #region GetArchivePostList 按归档获得有文章列表

        /// <summary>
        /// 按归档获得有文章列表
        /// </summary>
        /// <param name="status">文章状态(为NULL时,显示所有文章)</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <param name="pagerInfo">分页类</param>
        /// <returns></returns>
        public List<Post> GetArchivePostList(PostStatus? status, int year, int month, PagerInfo pagerInfo)
        {
            // The month window starts at midnight on its first day. A month outside 1 to 12, or an
            // invalid year, makes the DateTime constructor throw before any query runs.
            var time = new DateTime(year, month, 1, 0, 0, 0);

            List<Post> list = null;

            var whereCondition = " WHERE ([Type] = @ArticlePostType OR [Type] = @GalleryPostType) AND [PublicTime] >= @BeginTime AND [PublicTime] < @EndTime ";
            if (status != null)
            {
                whereCondition += string.Format(" AND [Status] = {0} ", (int)status);
            }

            var sqlList = string.Format("SELECT * FROM [Post] {2} ORDER BY [PublicTime] DESC LIMIT {0},{1}", (pagerInfo.PageIndex - 1) * pagerInfo.PageSize, pagerInfo.PageSize, whereCondition);
            var sqlCount = string.Format("SELECT COUNT(*) FROM [Post] {0}", whereCondition);
            using (var dbQuery = new SQLiteQuery())
            {
                dbQuery.CreateParameter("@BeginTime", time, DbType.DateTime);
                // EndTime is exactly one month later and is compared with <, so the range is
                // half-open. For month 12, AddMonths rolls into January of the next year.
                dbQuery.CreateParameter("@EndTime", time.AddMonths(1), DbType.DateTime);

                dbQuery.CreateParameter("@ArticlePostType", (int)PostType.Article, DbType.Int32);
                dbQuery.CreateParameter("@GalleryPostType", (int)PostType.Gallery, DbType.Int32);

                // The list query runs first and the count second, both against the same bound
                // BeginTime, EndTime and type parameters.
                list = dbQuery.QueryForEntityList<Post>(sqlList);
                if (!pagerInfo.RecordCount.HasValue)
                {
                    pagerInfo.RecordCount = dbQuery.ExecuteScalar<int>(sqlCount);
                }
            }
            return list;
        }

        #endregion
        #region SearchPostList 搜索文章列表

        /// <summary>
        /// 搜索文章列表
        /// </summary>
        /// <param name="status">文章状态(为NULL时,显示所有文章)</param>
        /// <param name="keywords">关键词</param>
        /// <param name="pagerInfo">分页类</param>
        /// <returns></returns>
        public List<Post> SearchPostList(PostStatus? status, string keywords, PagerInfo pagerInfo)
        {
            List<Post> list = null;

            // The same pattern is matched against Title, Content and Tags, so a post qualifies
            // when any one of them contains the keywords.
            var whereCondition = " WHERE ([Type] = @ArticleType OR [Type] = @GalleryType) AND ([Title] LIKE @Keywords OR [Content] LIKE @Keywords OR [Tags]  LIKE @Keywords) ";
            if (status != null)
            {
                whereCondition += string.Format(" AND [Status] = {0} ", (int)status);
            }

            var sqlList = string.Format("SELECT * FROM [Post] {2} ORDER BY [PublicTime] DESC LIMIT {0},{1}", (pagerInfo.PageIndex - 1) * pagerInfo.PageSize, pagerInfo.PageSize, whereCondition);
            var sqlCount = string.Format("SELECT COUNT(*) FROM [Post] {0}", whereCondition);
            using (var dbQuery = new SQLiteQuery())
            {
                // Wrapping the keywords in % makes this a substring search. A null or empty
                // keywords value becomes %%, which matches every non-null field, and any % or _ in
                // the keywords acts as a LIKE wildcard.
                dbQuery.CreateParameter("@Keywords", '%' + keywords + '%', DbType.String);

                dbQuery.CreateParameter("@ArticleType", (int)PostType.Article, DbType.Int32);
                dbQuery.CreateParameter("@GalleryType", (int)PostType.Gallery, DbType.Int32);

                list = dbQuery.QueryForEntityList<Post>(sqlList);
                if (!pagerInfo.RecordCount.HasValue)
                {
                    pagerInfo.RecordCount = dbQuery.ExecuteScalar<int>(sqlCount);
                }
            }
            return list;
        }

        #endregion
        #endregion

        #region GetAllArchives 获得所有文章归档
        /// <summary>
        /// 获得所有文章归档
        /// </summary>
        /// <returns></returns>
        public List<Archive> GetAllArchives()
        {
            List<Archive> list = null;
            // Groups by DATE(PublicTime), which in SQLite yields the day as YYYY-MM-DD text. Each
            // Archive row therefore holds one day and its number of public Article or Gallery
            // posts, newest day first.
            var sql = "SELECT DATE([PublicTime]) AS [Date], COUNT(*) AS [PostCount]" +
                      " FROM [Post]" +
                      " WHERE ([Type] = @ArticlePostType OR [Type] = @GalleryPostType) AND [Status] = @PublicPostStatus" +
                      " GROUP BY DATE([PublicTime])" +
                      " ORDER BY [Date] DESC";

            using (var dbQuery = new SQLiteQuery())
            {
                dbQuery.CreateParameter("@ArticlePostType", (int)PostType.Article, DbType.Int32);
                dbQuery.CreateParameter("@GalleryPostType", (int)PostType.Gallery, DbType.Int32);
                dbQuery.CreateParameter("@PublicPostStatus", (int)PostStatus.Public, DbType.Int32);

                list = dbQuery.QueryForEntityList<Archive>(sql);
            }

            return list;
        }
        #endregion

        #region AddPost 添加文章

        /// <summary>
        /// 添加文章
        /// </summary>
        /// <param name="post">文章实体</param>
        /// <returns></returns>
        public int AddPost(Post post)
        {
            var result = 0;
            // The insert and LAST_INSERT_ROWID() run as one batch on one connection, so the scalar
            // is the rowid of the new post; it is returned and stored in post.PostId.
            var sql = @"
INSERT INTO [Post]([Type], [Tags], [Title], [Content], [MorePosition], [PageBreaks], [Status], [CreateTime], [PublicTime], [UpdateTime], [Recommend], [EnableComment]) VALUES(@Type, @Tags, @Title, @Content, @MorePosition, @PageBreaks, @Status, @CreateTime, @PublicTime, @UpdateTime, @Recommend, @EnableComment);
SELECT LAST_INSERT_ROWID();
";
            try
            {
                using (var dbQuery = new SQLiteQuery())
                {
                    dbQuery.CreateParameter("@Type", (int)post.Type, DbType.Int32);
                    dbQuery.CreateParameter("@Tags", post.Tags, DbType.String);
                    dbQuery.CreateParameter("@Title", post.Title, DbType.String);
                    dbQuery.CreateParameter("@Content", post.Content, DbType.String);
                    dbQuery.CreateParameter("@MorePosition", post.MorePosition, DbType.Int32);
                    dbQuery.CreateParameter("@PageBreaks", post.PageBreaks, DbType.String);
                    dbQuery.CreateParameter("@Status", (int)post.Status, DbType.Int32);
                    // CreateTime and UpdateTime are taken from the local clock here, while
                    // PublicTime comes from the caller, so PublicTime can differ from CreateTime.
                    dbQuery.CreateParameter("@CreateTime", DateTime.Now, DbType.DateTime);
                    dbQuery.CreateParameter("@PublicTime", post.PublicTime, DbType.DateTime);
                    dbQuery.CreateParameter("@UpdateTime", DateTime.Now, DbType.DateTime);
                    dbQuery.CreateParameter("@Recommend", post.Recommend, DbType.Boolean);
                    dbQuery.CreateParameter("@EnableComment", post.EnableComment, DbType.Boolean);

                    // Any failure is caught below; the method then returns 0 and post.PostId is
                    // left unchanged.
                    result = dbQuery.ExecuteScalar<int>(sql);
                    post.PostId = result;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex, string.Format("SQL:{0}", sql));
                result = 0;
            }

            return result;
        }

        #endregion

        #region UpdatePost 修改文章

        /// <summary>
        /// 修改文章
        /// </summary>
        /// <param name="post">文章实体</param>
        /// <returns></returns>
        public int UpdatePost(Post post)
        {
            var result = 0;
            // CreateTime is not in the SET list, so it keeps its insert value; every other listed
            // column is overwritten from the post object.
            var sql = @"UPDATE [Post] SET [Type] = @Type, [Tags] = @Tags, [Title] = @Title, [Content] = @Content, [MorePosition] = @MorePosition, [PageBreaks] = @PageBreaks, [Status] = @Status, [PublicTime] = @PublicTime, [UpdateTime] = @UpdateTime, [Recommend] = @Recommend, [EnableComment] = @EnableComment WHERE [PostId] = @PostId";
            try
            {
                using (var dbQuery = new SQLiteQuery())
                {
                    dbQuery.CreateParameter("@Type", (int)post.Type, DbType.Int32);
                    dbQuery.CreateParameter("@Tags", post.Tags, DbType.String);
                    dbQuery.CreateParameter("@Title", post.Title, DbType.String);
                    dbQuery.CreateParameter("@Content", post.Content, DbType.String);
                    dbQuery.CreateParameter("@MorePosition", post.MorePosition, DbType.Int32);
                    dbQuery.CreateParameter("@PageBreaks", post.PageBreaks, DbType.String);
                    dbQuery.CreateParameter("@Status", (int)post.Status, DbType.Int32);
                    dbQuery.CreateParameter("@PublicTime", post.PublicTime, DbType.DateTime);
                    dbQuery.CreateParameter("@UpdateTime", DateTime.Now, DbType.DateTime);
                    dbQuery.CreateParameter("@Recommend", post.Recommend, DbType.Boolean);
                    dbQuery.CreateParameter("@EnableComment", post.EnableComment, DbType.Boolean);

                    // PostId is used only in the WHERE clause, so this method cannot change it.
                    dbQuery.CreateParameter("@PostId", post.PostId, DbType.Int32);

                    var count = dbQuery.ExecuteNonQuery(sql);
                    // Returns the post's id only when a row with that id existed; an unknown id or
                    // an exception both give 0.
                    if (count > 0)
                    {
                        result = post.PostId;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex, string.Format("SQL:{0}", sql));
                result = 0;
            }

            return result;
        }

        #endregion

        #region UpdatePostStatus 更新文章状态

        /// <summary>
        /// 更新文章状态
        /// </summary>
        /// <param name="postId">文章编号</param>
        /// <param name="status">文章状态</param>
        /// <returns></returns>
        public bool UpdatePostStatus(int postId, PostStatus status)
        {
            var result = false;
            var updateSql = @"UPDATE [Post] SET [Status] = @Status, [UpdateTime] = @UpdateTime WHERE [PostId] = @PostId";
            var getTagIdsSql = @"SELECT [TagId] FROM [PostTag] WHERE [PostId] = @PostId";

            // The session holds one connection and transaction, so the status change and the tag
            // recounts commit together.
            using (var dbSession = new SQLiteSession())
            {
                using (var tran = dbSession.BeginTransaction())
                {
                    try
                    {
                        using (var dbQuery = dbSession.CreateQuery())
                        {
                            dbQuery.CreateParameter("@Status", (int)status, DbType.Int32);
                            // PublicPostStatus is bound once on the shared query and referenced by
                            // every generated recount statement below.
                            dbQuery.CreateParameter("@PublicPostStatus", (int)PostStatus.Public, DbType.Int32);
                            dbQuery.CreateParameter("@UpdateTime", DateTime.Now, DbType.DateTime);
                            dbQuery.CreateParameter("@PostId", postId, DbType.Int32);

                            List<int> tagIds = new List<int>();
                            // Tag ids are read first from PostTag, which this method leaves
                            // unchanged. They list the tags whose counts may shift when the post
                            // enters or leaves public status.
                            using (var reader = dbQuery.ExecuteReader(getTagIdsSql))
                            {
                                while (reader.Next)
                                {
                                    tagIds.Add(reader.Get<int>("TagId"));
                                }
                            }

                            // The recount has to run after this UPDATE so that the COUNT subquery
                            // sees the post's new status.
                            var count = dbQuery.ExecuteNonQuery(updateSql);
                            result = (count > 0);

                            var refreshSql = string.Empty;
                            foreach (var tagId in tagIds)
                            {
                                // Each tag gets one statement that sets PostCount to the number of
                                // public posts linked to it. Tags 4 and 7 give two such UPDATEs,
                                // joined by semicolons and run as one batch.
                                refreshSql += string.Format("UPDATE [Tag] SET [PostCount] = (SELECT COUNT(*) FROM [PostTag] AS PT INNER JOIN [Post] AS P ON PT.[PostId] = P.[PostId] WHERE PT.[TagId] = {0} AND P.[Status] = @PublicPostStatus) WHERE [TagId] = {0};", tagId);   
                            }

                            // When the post has no tags the command string is empty and nothing runs.
                            dbQuery.ExecuteNonQuery(refreshSql);
                            // The commit happens even when no post row matched; in that case the
                            // tag recounts still run and the method returns false.
                            dbSession.CommitTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog(ex, string.Format("SQL:{0}", updateSql));
                        result = false;
                    }
                }
            }

            return result;
        }

        #endregion

        #region DeletePost 删除文章

        /// <summary>
        /// 删除文章
        /// </summary>
        /// <param name="postId">文章编号</param>
        /// <returns></returns>
        public bool DeletePost(int postId)
        {
            var result = false;
            // Child rows go first: the post's PostTag links and photos are deleted before the post
            // row itself, all in one batch.
            var sql = @"
DELETE FROM [PostTag] WHERE [PostId] = @PostId;
DELETE FROM [Photo] WHERE [PostId] = @PostId;
DELETE FROM [Post] WHERE [PostId] = @PostId;
";
            var getTagIdsSql = @"SELECT [TagId] FROM [PostTag] WHERE [PostId] = @PostId";

            using (var dbSession = new SQLiteSession())
            {
                using (var tran = dbSession.BeginTransaction())
                {
                    try
                    {
                        using (var dbQuery = dbSession.CreateQuery())
                        {
                            dbQuery.CreateParameter("@PostId", postId, DbType.Int32);
                            dbQuery.CreateParameter("@PublicPostStatus", (int)PostStatus.Public, DbType.Int32);

                            List<int> tagIds = new List<int>();
                            // Tag ids must be read before the delete batch, because that batch
                            // removes the PostTag rows that record them.
                            using (var reader = dbQuery.ExecuteReader(getTagIdsSql))
                            {
                                while (reader.Next)
                                {
                                    tagIds.Add(reader.Get<int>("TagId"));
                                }
                            }

                            var count = dbQuery.ExecuteNonQuery(sql);
                            // The count is the figure ExecuteNonQuery returns for the whole
                            // three-statement batch; the method reports true when it is above
                            // zero.
                            result = (count > 0);

                            var refreshSql = string.Empty;
                            foreach (var tagId in tagIds)
                            {
                                refreshSql += string.Format("UPDATE [Tag] SET [PostCount] = (SELECT COUNT(*) FROM [PostTag] AS PT INNER JOIN [Post] AS P ON PT.[PostId] = P.[PostId] WHERE PT.[TagId] = {0} AND P.[Status] = @PublicPostStatus) WHERE [TagId] = {0};", tagId);
                            }

                            // Recounts run after the delete, so each former tag's PostCount no
                            // longer includes this post.
                            dbQuery.ExecuteNonQuery(refreshSql);

                            dbSession.CommitTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        // On any failure the transaction is rolled back, so links, photos, post
                        // and tag counts all stay as they were, and false is returned.
                        dbSession.RollbackTransaction();
                        LogHelper.WriteLog(ex, string.Format("SQL:{0}", sql));
                        result = false;
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
