/*
 * Base for business objects. New builds a fresh instance on each access, and InfoPot is the
 * request-wide pot from XContext.Current.
 */
using CALVOVIA.Context;

namespace CALVOVIA.Model
{
    /// <summary>
    /// 业务对象基类
    /// </summary>
    public abstract class BoBase<T> where T : BoBase<T>, new()
    {
        /// <summary>
        /// 新的业务对象实例
        /// </summary>
        public static T New
        {
            get { return new T(); }
        }

        /// <summary>
        /// 当前请求的信息池，业务对象在此留下失败原因
        /// </summary>
        protected InfoPot InfoPot
        {
            get { return XContext.Current.InfoPot; }
        }
    }
}
