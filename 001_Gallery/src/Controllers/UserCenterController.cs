/*
 * Serves the signed-in owner's JSON actions for account and settings changes, photo, attachment
 * and avatar uploads, deletions and navigation menus. Each action reads its request values first,
 * then inside a try checks AuthorisationFilter.CheckIsLogin and returns an Error result early when
 * nobody is signed in, before any business object is created. The work goes to a business object
 * from BoBase<T>.New; a true result or an id above zero becomes Success, otherwise the first
 * message in XContext.Current.InfoPot, or a fixed fallback text, becomes the Error message.
 * Exceptions are logged through LogHelper and their message returned.
 */
using System;
using System.IO;
using System.Web;
using CALVOVIA.Common;
using CALVOVIA.MVC;
using CALVOVIA.Model;
using CALVOVIA.Utilities;
using CALVOVIA.Context;
using Gallery.Entity;
using Gallery.BLL;
using Gallery.ActionFilters;

namespace Gallery.Controllers
{
    /// <summary>
    /// 用户相关控制器类
    /// </summary>
    public class UserCenterController : ControllerBase
    {
        #region 账号设置

        /// <summary>
        /// 保存账号信息
        /// </summary>
        /// <returns></returns>
        public JsonResult SaveAccountAction()
        {
            //获取提交的数据
            string account = Helper.Get("Account", HttpMethod.Post, string.Empty).Trim();
            // All three values are trimmed, so a field of only spaces reaches SaveAccount as an
            // empty string, just as a missing field does through the string.Empty default.
            string password = Helper.Get("Password", HttpMethod.Post, string.Empty).Trim();
            string showName = Helper.Get("ShowName", HttpMethod.Post, string.Empty).Trim();

            //准备返回结果
            PageActionResult result = new PageActionResult();
            try
            {
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }

                // The Manager built below carries only the three posted fields and no id, so which
                // account is changed, and whether empty values are accepted, is decided inside
                // AdminBo.SaveAccount.
                AdminBo bo = BoBase<AdminBo>.New;
                Manager info = new Manager();
                info.Account = account;
                info.Password = password;
                info.ShowName = showName;
                // Only a true or false comes back, and no Data is returned on either outcome.
                bool isSuccess = bo.SaveAccount(info);
                if (isSuccess)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "保存成功";
                }
                else
                {
                    result.Result = PageActionResultType.Error;
                    if (XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "保存失败";
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }

        #endregion

        #region 后台设置

        /// <summary>
        /// 保存设置信息
        /// </summary>
        /// <returns></returns>
        public JsonResult SaveSettingAction()
        {
            //获取提交的数据
            int type = Helper.Get<int>("Type", HttpMethod.Post, 0);

            //准备返回结果
            PageActionResult result = new PageActionResult();
            try
            {
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }

                SettingBo bo = BoBase<SettingBo>.New;
                bool isSuccess = false;
                // Type selects which settings object is bound from the form: 1 gives plugin
                // settings, 2 gives profile settings, and any other value, including a missing
                // Type that defaults to 0, saves space settings.
                switch (type)
                {
                    case 1:
                        //插件设置
                        PluginSetting pluginInfo = new PluginSetting();
                        // Each branch creates a fresh settings object, binds the posted form into
                        // it with WebHelper.LoadFromPostForm and calls the matching Save method on
                        // the same SettingBo.
                        WebHelper.LoadFromPostForm(this.Request, pluginInfo);
                        isSuccess = bo.SavePluginSetting(pluginInfo);
                        break;
                    case 2:
                        //个人资料
                        ProfileSetting profileInfo = new ProfileSetting();
                        WebHelper.LoadFromPostForm(this.Request, profileInfo);
                        isSuccess = bo.SaveProfileSetting(profileInfo);
                        break;
                    default:
                        //空间设置
                        SpaceSetting spaceInfo = new SpaceSetting();
                        WebHelper.LoadFromPostForm(this.Request, spaceInfo);
                        isSuccess = bo.SaveSpaceSetting(spaceInfo);
                        break;
                }
                // isSuccess starts false, but the default branch covers every value not matched
                // above, so exactly one Save call always sets it.
                if (isSuccess)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "保存成功";
                }
                else
                {
                    result.Result = PageActionResultType.Error;
                    if (XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "保存失败";
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }

        #endregion

        #region 图片上传

        /// <summary>
        /// 上传图片文件
        /// </summary>
        /// <returns></returns>
        public JsonResult UploadImageAction()
        {
            #region 参数验证

            //获取指定的HTTP文件
            HttpPostedFile imageFile = base.Request.Files["PhotoFile"];
            //帖子ID
            int postId = Helper.Get<int>("PostId", HttpMethod.Post, 0);
            //照片类型
            PhotoType photoType = Helper.Get<PhotoType>("PhotoType", HttpMethod.Post, PhotoType.Article);

            #endregion

            //准备返回结果
            PageActionResult result = new PageActionResult();
            // The file and form values are read before the try, but imageFile is only used inside
            // it, so a bad upload still ends up in the catch.
            try
            {
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }

                PhotoBo bo = BoBase<PhotoBo>.New;
                Photo info = new Photo();
                // PhotoType defaults to Article and PostId to 0 when the form omits them.
                info.Type = photoType;
                info.PostId = postId;
                // If the request has no file part named PhotoFile, the Files indexer returns null
                // and this line throws; the catch turns that into an Error result carrying the
                // exception message.
                info.SourceFileStream = imageFile.InputStream;
                info.SourceFileName = imageFile.FileName;
                // FileName keeps the uploaded name without its extension: for beach.jpg it becomes
                // beach, while SourceFileName keeps beach.jpg.
                info.FileName = System.IO.Path.GetFileNameWithoutExtension(info.SourceFileName);

                //开始保存数据
                int newId = bo.UploadPhoto(info);
                // UploadPhoto returns the new photo id; only an id above zero counts as success.
                if (newId > 0)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "上传成功";
                }
                else
                {
                    // info is still returned in Data after a failed upload, in whatever state
                    // UploadPhoto left it.
                    result.Result = PageActionResultType.Error;
                    if (XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "上传失败";
                    }
                }
                //返回文件数据
                result.Data = info;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }


        #endregion

        #region 附件上传

        /// <summary>
        /// 上传附件文件
        /// </summary>
        /// <returns></returns>
        public JsonResult UploadAttachAction()
        {
            #region 参数验证

            //获取指定的HTTP文件
            HttpPostedFile imageFile = base.Request.Files["AttachFile"];
            //帖子ID
            int postId = Helper.Get<int>("PostId", HttpMethod.Post, 0);
            //附件归属类型
            AttachBelongTypes attachType = Helper.Get<AttachBelongTypes>("AttachType", HttpMethod.Post, AttachBelongTypes.Article);

            #endregion

            //准备返回结果
            PageActionResult result = new PageActionResult();
            try
            {
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }

                AttachFileBo bo = BoBase<AttachFileBo>.New;
                AttachFile info = new AttachFile();
                // AttachType defaults to Article and the posted PostId is stored as TargetId next
                // to that BelongType.
                info.BelongType = attachType;
                info.TargetId = postId;
                // As with photos, a request without an AttachFile part gives a null imageFile, and
                // the exception thrown here is reported through the catch.
                info.FileStream = imageFile.InputStream;
                info.SourceFileName = imageFile.FileName;
                // Path.GetFileNameWithoutExtension strips only the last extension, so
                // report.final.pdf gives the Name report.final.
                info.Name = System.IO.Path.GetFileNameWithoutExtension(info.SourceFileName);
                info.FileExt = PathHelper.GetFileExtensionWithouDot(info.SourceFileName);

                //开始保存数据
                int newId = bo.UploadAttachFile(info);
                // UploadAttachFile returns the new attachment id; only an id above zero counts as
                // success, and info is returned in Data either way.
                if (newId > 0)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "上传成功";
                }
                else
                {
                    result.Result = PageActionResultType.Error;
                    if (XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "上传失败";
                    }
                }
                //返回文件数据
                result.Data = info;
            }
            catch (Exception ex)
            {
                //写日志
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }


        /// <summary>
        /// 重命名附件
        /// </summary>
        /// <returns></returns>
        public JsonResult RenameAttachAction()
        {
            #region 参数验证

            //附件ID
            int attachId = Helper.Get<int>("AttachId", HttpMethod.Post, 0);
            //新名称
            string name = Helper.Get("Name", HttpMethod.Post, "");

            #endregion

            //准备返回结果
            PageActionResult result = new PageActionResult();
            // Name defaults to an empty string and, unlike the account fields, is not trimmed
            // before being passed on.
            try
            {
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }

                AttachFileBo bo = BoBase<AttachFileBo>.New;
                // Whether an empty name or an unknown AttachId is accepted is decided by
                // RenameAttachFile; a false result takes the error branch, and attachId is echoed
                // back either way.
                bool isSuccess = bo.RenameAttachFile(attachId, name);
                if (isSuccess)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "重命名成功";
                }
                else
                {
                    result.Result = PageActionResultType.Error;
                    if (XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "重命名失败";
                    }
                }
                //返回附件ID
                result.Data = attachId;
            }
            catch (Exception ex)
            {
                //写日志
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <returns></returns>
        public JsonResult DeleteAttachAction()
        {
            #region 参数验证

            //附件ID
            int attachId = Helper.Get<int>("AttachId");

            #endregion

            //准备返回结果
            PageActionResult result = new PageActionResult();
            try
            {
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }

                AttachFileBo bo = BoBase<AttachFileBo>.New;
                // The boolean from DeleteAttachFile alone decides the branch, and the requested id
                // is returned in Data whatever the outcome.
                bool isSuccess = bo.DeleteAttachFile(attachId);
                if (isSuccess)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "删除成功";
                }
                else
                {
                    result.Result = PageActionResultType.Error;
                    if (XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "删除失败";
                    }
                }
                //返回附件ID
                result.Data = attachId;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }

        #endregion

        #region 空间头像

        /// <summary>
        /// 上传用户相关的图标头像
        /// </summary>
        /// <returns></returns>
        public JsonResult UploadAvatarAction()
        {
            #region 参数验证

            //获取指定的HTTP文件
            HttpPostedFile imageFile = base.Request.Files["ImageFile"];
            //图标头像类型：空间头像、网站图标
            int type = Helper.Get<int>("Type", HttpMethod.Post, 0);

            //准备返回结果
            PageActionResult result = new PageActionResult();

            #endregion

            // No Data is set by this action on any path, so clients only get Result and Message.
            try
            {
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }


                SettingBo bo = BoBase<SettingBo>.New;
                bool isSuccess = false;
                // Type 2 uploads the site favicon; every other value, including a missing Type
                // that defaults to 0, replaces the space avatar.
                switch (type)
                {
                    case 2://网站Favicon图标
                        // Only the input stream is passed on, so the uploaded file's name and
                        // extension play no part in either branch, and a missing ImageFile part
                        // throws here and is caught below.
                        isSuccess = bo.UploadFavoriteIcon(imageFile.InputStream);
                        break;
                    default://空间头像
                        isSuccess = bo.UploadSpaceAvatar(imageFile.InputStream);
                        break;
                }

                // Both Upload methods report plain true or false, so the outcome is mapped the
                // same way for the favicon and the avatar.
                if (isSuccess)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "上传成功";
                }
                else
                {
                    result.Result = PageActionResultType.Error;
                    if (XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "上传失败";
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }
        #endregion

        #region 删除图片

        /// <summary>
        /// 删除指定的编号的照片
        /// </summary>
        /// <returns></returns>
        public JsonResult DeleteImageAction()
        {
            #region 参数验证

            // This Helper.Get overload is called without an HTTP method or default, so where
            // PhotoId is read from and what a missing value gives depend on that overload.
            int photoId = Helper.Get<int>("PhotoId");

            #endregion

            //准备返回结果
            PageActionResult result = new PageActionResult();
            try
            {
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }


                PhotoBo bo = BoBase<PhotoBo>.New;
                // The boolean from DeletePhoto decides the branch, and photoId is returned in Data
                // on success and failure alike.
                bool isSuccess = bo.DeletePhoto(photoId);
                if (isSuccess)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "删除成功";
                }
                else
                {
                    result.Result = PageActionResultType.Error;
                    if (XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "删除失败";
                    }
                }
                //返回照片ID
                result.Data = photoId;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }

        #endregion

        #region 导航栏设置

        /// <summary>
        /// 保存导航菜单
        /// </summary>
        /// <returns></returns>
        public JsonResult SaveNavMenuAction()
        {
            //获取提交的数据
            NavMenu navMenu = new NavMenu();
            // The menu is bound from the form before the try, so an exception while binding is not
            // handled by this action's catch.
            navMenu.LoadFromPostForm(this.Request);

            //准备返回结果
            PageActionResult result = new PageActionResult();

            try
            {
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }

                NavigationBo bo = BoBase<NavigationBo>.New;
                //执行添加，修改
                int newMenuId = 0;
                // A MenuId above zero updates that menu; zero or less adds a new one. Both calls
                // return a menu id, and only an id above zero counts as success.
                if (navMenu.MenuId > 0)
                {
                    newMenuId = bo.UpdateNavMenu(navMenu);
                }
                else
                {
                    newMenuId = bo.AddNavMenu(navMenu);
                }

                // navMenu itself is returned in Data, as bound from the form and as left after the
                // Update or Add call.
                if (newMenuId > 0)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "保存成功";
                }
                else
                {
                    result.Result = PageActionResultType.Error;
                    if (XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "保存失败";
                    }
                }

                //返回数据
                result.Data = navMenu;
            }
            catch (Exception ex)
            {
                //写日志
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }

        /// <summary>
        /// 删除导航菜单
        /// </summary>
        /// <returns></returns>
        public JsonResult DeleteNavMenuAction()
        {
            #region 参数验证

            // MenuId defaults to 0 when the form omits it; how DeleteNavMenu treats that is
            // decided there.
            int menuId = Helper.Get<int>("MenuId", HttpMethod.Post, 0);

            #endregion

            //准备返回结果
            PageActionResult result = new PageActionResult();

            try
            {
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }
                NavigationBo bo = BoBase<NavigationBo>.New;
                // The boolean result alone picks the branch, and menuId is echoed back in Data
                // either way.
                bool isSuccess = bo.DeleteNavMenu(menuId);

                if (isSuccess)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "保存成功";
                }
                else
                {
                    result.Result = PageActionResultType.Error;
                    if (XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "保存失败";
                    }
                }

                //返回数据
                result.Data = menuId;
            }
            catch (Exception ex)
            {
                //写日志
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }

        #endregion

    }
}
