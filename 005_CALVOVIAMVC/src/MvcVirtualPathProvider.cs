/*
 * Makes the paths built by MvcRouteHandler.GetVirtualPath compilable without files under those
 * directories. IsVirtualPath classifies each path as Handler, Skin or Normal. For the first two,
 * the provider claims the file exists, returns an MvcVirtualFile for its content and ties the
 * compiled result to a cache dependency; Normal paths go to the base provider.
 * MvcRegistration.Register installs it once.
 */
using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.Compilation;
using System.Web.Caching;
using System.Web.Hosting;
using CALVOVIA.Utilities;

namespace CALVOVIA.MVC
{
    /// <summary>
    /// 借助该虚路径提供程序实现在 ASP.NET 项目内完全手工构建 Mvc 框架
    /// </summary>
    public class MvcVirtualPathProvider : VirtualPathProvider
    {
        #region Overriden methods

        /// <summary>
        /// 为提供程序分配必须运行的任何启动代码。 
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// 重写 FileExists 方法，Mvc 虚路径总是被视为存在。
        /// </summary>
        /// <param name="virtualPath"></param>
        /// <returns></returns>
        public override bool FileExists(string virtualPath)
        {
            // Reported as existing even when no file backs it, since the content comes from
            // MvcVirtualFile rather than disk.
            MvcVirtuaPathType pathType = IsVirtualPath(virtualPath);

            if (pathType != MvcVirtuaPathType.Normal)
            {
                // Mvc 虚路径视为存在
                return true;
            }
            else
            {
                return base.FileExists(virtualPath);
            }
        }

        /// <summary>
        /// 使用 VirtualPathProvider 存储任何依赖项的缓存对象创建一个新的 CacheDependency 对象
        /// </summary>
        /// <param name="virtualPath"></param>
        /// <param name="virtualPathDependencies"></param>
        /// <param name="utcStart"></param>
        /// <returns></returns>
        public override CacheDependency GetCacheDependency(string virtualPath, IEnumerable virtualPathDependencies, DateTime utcStart)
        {
            MvcVirtuaPathType pathType = IsVirtualPath(virtualPath);

            if (pathType != MvcVirtuaPathType.Normal)
            {
                // The handler stub text never varies, so its only dependency is the application's
                // Web.config; editing that file invalidates the cached compiled handler.
                if (pathType == MvcVirtuaPathType.Handler)
                {
                    // *.ashx 虚路径依赖于主 Web.config 配置文件
                    string mainWebConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Web.config");

                    // 将虚路径转换为物理路径并与缓存相关联
                    return new CacheDependency(mainWebConfigPath);
                }
                else
                {
                    string rootDir = "/" + MvcVars.SKIN_VIRTUAL_PATH_DIRECTORY + "/";

                    int startIndex = virtualPath.IndexOf(rootDir, StringComparison.OrdinalIgnoreCase);

                    if (startIndex >= 0)
                    {
                        string[] physicalPaths = new string[1];

                        // Depends on the physical template the skin path maps to:
                        // /XT-MVC-SKIN-Virtual-PATH/Views/Home/Index.aspx maps to
                        // Views/Home/Index.aspx under the base directory. Editing the template
                        // therefore forces recompilation.
                        string physicalPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, virtualPath.Substring(startIndex + rootDir.Length));

                        physicalPaths[0] = physicalPath;

                        // 将虚路径转换为物理路径并与缓存相关联
                        return new CacheDependency(physicalPaths);
                    }
                }
            }

            // Normal paths, and skin paths lacking the skin directory segment, use the base
            // dependency.
            return base.GetCacheDependency(virtualPath, virtualPathDependencies, utcStart);
        }

        /// <summary>
        /// 重写 GetFile 方法，为 Mvc 虚路径返回 MvcVirtualFile 对象
        /// </summary>
        /// <param name="virtualPath"></param>
        /// <returns></returns>
        public override VirtualFile GetFile(string virtualPath)
        {
            MvcVirtuaPathType pathType = IsVirtualPath(virtualPath);

            if (pathType != MvcVirtuaPathType.Normal)
            {
                MvcVirtualFile virtualFileInstance = new MvcVirtualFile(virtualPath, pathType);

                return virtualFileInstance;
            }
            else
            {
                return base.GetFile(virtualPath);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// 判断虚路径的类型
        /// </summary>
        /// <param name="virtualPath"></param>
        /// <returns></returns>
        protected MvcVirtuaPathType IsVirtualPath(string virtualPath)
        {
            // 处理 Virtual Handlers，返回输出 HTML、XML、JSON

            if (virtualPath.StartsWithIgnoreCase("/"+MvcVars.HANDLER_VIRTUAL_PATH_DIRECTORY) && virtualPath.EndsWithIgnoreCase(".ashx"))
            {
                string[] virtualPathSplits = virtualPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                int virtualPathSpliterCount = virtualPathSplits.Length;

                if (virtualPathSpliterCount >= 3)
                {
                    return MvcVirtuaPathType.Handler;
                }
            }
            else if (virtualPath.StartsWithIgnoreCase("/" + MvcVars.SKIN_VIRTUAL_PATH_DIRECTORY) && virtualPath.EndsWithIgnoreCase(".aspx"))
            {
                string[] virtualPathSplits = virtualPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                int virtualPathSpliterCount = virtualPathSplits.Length;

                if (virtualPathSpliterCount >= 3)
                {
                    return MvcVirtuaPathType.Skin;
                }
            }


            // A path that does not start with either directory, or ends with the other extension,
            // is Normal.
            return MvcVirtuaPathType.Normal;
        }

        #endregion
    }
}
