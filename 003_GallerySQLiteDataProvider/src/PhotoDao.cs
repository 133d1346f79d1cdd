/*
 * Reads and writes rows of the Photo table, each tied to a post through PostId. Every method opens
 * its own SQLiteQuery in a using block, binds values as named parameters and runs one statement
 * batch, so nothing is shared between calls. Lookups pass on whatever the query helper maps. The
 * write methods catch any exception, log it with the SQL text, and report failure as 0 or false
 * instead of throwing. The overload taking many post ids builds one UNION ALL query and groups the
 * rows back into a dictionary keyed by PostId.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CALVOVIA.DataAccess;
using CALVOVIA.Utilities;
using Gallery.Contract;
using Gallery.Entity;

namespace Gallery.SQLiteDataProvider
{
    /// <summary>
    /// 数据访问类:相册
    /// </summary>
    public class PhotoDao : IPhotoDao
    {
        #region GetPhoto 获得指定图片
        /// <summary>
        /// 获得指定图片
        /// </summary>
        /// <param name="photoId">图片编号</param>
        /// <returns></returns>
        public Photo GetPhoto(int photoId)
        {
            Photo model = null;
            var sql = "SELECT * FROM [Photo] WHERE [PhotoId] = @PhotoId LIMIT 1";
            using (var dbQuery = new SQLiteQuery())
            {
                dbQuery.CreateParameter("@PhotoId", photoId, DbType.Int32);
                model = dbQuery.QueryForEntity<Photo>(sql);
            }

            return model;
        }
        #endregion
        #region GetPhotoList 获得指定文章图片集合
        /// <summary>
        /// 获得指定文章图片集合
        /// </summary>
        /// <param name="postId">文章编号</param>
        /// <returns></returns>
        public List<Photo> GetPhotoList(int postId)
        {
            List<Photo> list = null;
            // Photos come back in ascending PhotoId order; the list object itself is whatever
            // QueryForEntityList builds.
            var sql = "SELECT * FROM [Photo] WHERE [PostId] = @PostId ORDER BY [PhotoId] ASC";
            using (var dbQuery = new SQLiteQuery())
            {
                dbQuery.CreateParameter("@PostId", postId, DbType.Int32);
                list = dbQuery.QueryForEntityList<Photo>(sql);
            }

            return list;
        }

        /// <summary>
        /// 获得指定文章图片集合
        /// </summary>
        /// <param name="postId">文章编号</param>
        /// <param name="type">图片类型</param>
        /// <returns></returns>
        public List<Photo> GetPhotoList(int postId, PhotoType type)
        {
            List<Photo> list = null;
            var sql = "SELECT * FROM [Photo] WHERE [PostId] = @PostId AND [Type] = @Type ORDER BY [PhotoId] ASC";
            using (var dbQuery = new SQLiteQuery())
            {
                dbQuery.CreateParameter("@PostId", postId, DbType.Int32);
                // The PhotoType enum is bound as its integer value, the same form AddPhoto writes
                // into the Type column.
                dbQuery.CreateParameter("@Type", (int)type, DbType.Int32);

                list = dbQuery.QueryForEntityList<Photo>(sql);
            }

            return list;
        }

        /// <summary>
        /// 获得指定文章集合中每篇文章指定数量的图片集合
        /// </summary>
        /// <param name="postIds">文章编号集合</param>
        /// <param name="number">指定数量</param>
        /// <returns></returns>
        public Dictionary<int, List<Photo>> GetPhotoList(IEnumerable<int> postIds, int number)
        {
            var dict = new Dictionary<int, List<Photo>>();

            var condition = "";
            // Each post id adds one branch: its inner SELECT takes at most number photo ids for
            // that post, and its outer SELECT returns those whole rows.
            foreach (var postId in postIds)
            {
                condition += string.Format("UNION ALL SELECT * FROM [Photo] WHERE [PhotoId] IN (SELECT [PhotoId] FROM [Photo] WHERE [PostId] = {0} LIMIT {1}) ", postId, number);
            }
            // Strips the leading UNION ALL from the first branch. For ids 3 and 5 with number 2,
            // the text becomes SELECT ... PostId = 3 LIMIT 2) UNION ALL SELECT ... PostId = 5
            // LIMIT 2).
            if (condition.Length > 0)
            {
                condition = condition.Substring("UNION ALL".Length);
            }
            var sql = string.Format("{0}", condition);

            using (var dbQuery = new SQLiteQuery())
            {
                using (var reader = dbQuery.ExecuteReader(sql))
                {
                    // Rows are grouped by their PostId column. The first row of a post creates its
                    // list and later rows append to it, so posts with no photos get no key at all.
                    while (reader.Next)
                    {
                        var postId = reader.Get<int>("PostId");
                        var photo = new Photo(reader);
                        if (!dict.ContainsKey(postId))
                        {
                            var photos = new List<Photo>();
                            photos.Add(photo);
                            dict.Add(postId, photos);
                        }
                        else
                        {
                            dict[postId].Add(photo);
                        }
                    }
                }
            }

            return dict;
        }

        #endregion

        #region AddPhoto 添加图片

        /// <summary>
        /// 添加图片
        /// </summary>
        /// <param name="photo">图片实体</param>
        /// <returns></returns>
        public int AddPhoto(Photo photo)
        {
            var result = 0;
            // The INSERT and SELECT LAST_INSERT_ROWID() run as one batch on the same connection,
            // so the scalar is the rowid of the row just inserted, which is used as the new
            // PhotoId.
            var sql = @"
INSERT INTO [Photo]([Type], [PostId], [FileName], [SavePath], [ThumbPath], [Exif], [CreateTime], [UpdateTime]) VALUES (@Type, @PostId, @FileName, @SavePath, @ThumbPath, @Exif, @CreateTime, @UpdateTime);
SELECT LAST_INSERT_ROWID();
";
            try
            {
                using (var dbQuery = new SQLiteQuery())
                {
                    dbQuery.CreateParameter("@Type", (int)photo.Type, DbType.Int32);
                    dbQuery.CreateParameter("@PostId", photo.PostId, DbType.Int32);
                    dbQuery.CreateParameter("@FileName", photo.FileName, DbType.String);
                    dbQuery.CreateParameter("@SavePath", photo.SavePath, DbType.String);
                    dbQuery.CreateParameter("@ThumbPath", photo.ThumbPath, DbType.String);
                    dbQuery.CreateParameter("@Exif", photo.Exif, DbType.String);
                    // CreateTime and UpdateTime both come from the local clock at insert time; any
                    // values already on the photo object for these fields are ignored.
                    dbQuery.CreateParameter("@CreateTime", DateTime.Now, DbType.DateTime);
                    dbQuery.CreateParameter("@UpdateTime", DateTime.Now, DbType.DateTime);

                    result = dbQuery.ExecuteScalar<int>(sql, 0);
                    // The new id is written back into the caller's photo. If an exception is
                    // thrown, this line is skipped, so PhotoId keeps its earlier value while the
                    // method returns 0.
                    photo.PhotoId = result;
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

        #region DeletePhoto 删除图片

        /// <summary>
        /// 删除图片
        /// </summary>
        /// <param name="photoId">图片编号</param>
        /// <returns></returns>
        public bool DeletePhoto(int photoId)
        {
            var result = false;
            var sql = @"DELETE FROM [Photo] WHERE [PhotoId] = @PhotoId";
            try
            {
                using (var dbQuery = new SQLiteQuery())
                {
                    dbQuery.CreateParameter("@PhotoId", photoId, DbType.Int32);

                    var count = dbQuery.ExecuteNonQuery(sql);
                    // True only when a row was removed; an unknown id gives false, the same answer
                    // as a failed command.
                    result = (count > 0);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex, string.Format("SQL:{0}", sql));
                result = false;
            }

            return result;
        }

        #endregion

        #region SavePhotosToPost 保存图片到文章

        /// <summary>
        /// 保存图片到文章
        /// </summary>
        /// <param name="photoIds">图片编号集合</param>
        /// <param name="postId">文章编号</param>
        /// <returns></returns>
        public bool SavePhotosToPost(IEnumerable<int> photoIds, int postId)
        {
            var result = false;
            // The ids go into the IN list as text produced by StringHelper.Join, while PostId is
            // bound as a parameter.
            var ids = StringHelper.Join<int>(photoIds);
            var sql = string.Format(@"UPDATE [Photo] SET [PostId] = @PostId WHERE [PhotoId] IN ({0})", ids);
            try
            {
                using (var dbQuery = new SQLiteQuery())
                {
                    dbQuery.CreateParameter("@PostId", postId, DbType.Int32);

                    var count = dbQuery.ExecuteNonQuery(sql);
                    // Returns true when at least one photo moved. Ids that match no row are
                    // ignored, so a partial match still reports true.
                    result = (count > 0);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex, string.Format("SQL:{0}", sql));
                result = false;
            }

            return result;
        }

        #endregion
    }
}
