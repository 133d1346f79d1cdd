/*
 * Hands out data access objects through static properties, each typed as a Contract interface but
 * built from a class in Gallery.SQLiteDataProvider, so callers depend only on the interfaces while
 * this class alone chooses the storage. Nothing is cached: every property read constructs a fresh
 * object.
 */
using Gallery.Model;
using CALVOVIA.Model;

namespace Gallery.Contract
{
    /// <summary>
    /// 访问层的工厂
    /// </summary>
    public class DaoFactory
    {
        /// <summary>
        /// 数据访问对象
        /// </summary>
        public static IDbDao DbDao
        {
            get
            {
                IDbDao dbDao;

                // Each read builds a new DbDao, so two reads of this property never return the
                // same instance; a caller that wants to reuse one must keep the reference itself.
                dbDao = new Gallery.SQLiteDataProvider.DbDao();

                return dbDao;
            }
        }

        /// <summary>
        /// 系统设置访问对象
        /// </summary>
        public static ISettingDao SettingDao
        {
            get
            {
                ISettingDao dao;
                dao = new Gallery.SQLiteDataProvider.SettingDao();
                return dao;
            }
        }

        /// <summary>
        /// 帖子访问对象
        /// </summary>
        public static IPostDao PostDao
        {
            get
            {
                IPostDao dao;
                dao = new Gallery.SQLiteDataProvider.PostDao();
                return dao;
            }
        }

        /// <summary>
        /// 照片访问对象
        /// </summary>
        public static IPhotoDao PhotoDao
        {
            get
            {
                IPhotoDao dao;
                dao = new Gallery.SQLiteDataProvider.PhotoDao();
                return dao;
            }
        }

        /// <summary>
        /// 标签访问对象
        /// </summary>
        public static ITagDao TagDao
        {
            get
            {
                ITagDao dao;
                dao = new Gallery.SQLiteDataProvider.TagDao();
                return dao;
            }
        }

        /// <summary>
        /// 导航访问对象
        /// </summary>
        public static INavigationDao NavigationDao
        {
            get
            {
                INavigationDao dao;
                dao = new Gallery.SQLiteDataProvider.NavigationDao();
                return dao;
            }
        }

        /// <summary>
        /// 附件访问对象
        /// </summary>
        public static IAttachFileDao AttachFileDao
        {
            get
            {
                IAttachFileDao dao;
                // These constructor calls are the only place the concrete SQLite classes are
                // named, so changing the storage means changing them here and nowhere else.
                dao = new Gallery.SQLiteDataProvider.AttachFileDao();

                return dao;
            }
        }

    }
}
