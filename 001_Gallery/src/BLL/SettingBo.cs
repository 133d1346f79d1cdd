/*
 * Saves site settings through ISettingDao and writes avatar and favicon files under the site root.
 * Upload failures are reported through InfoPot and a false return.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Gallery.CL;
using Gallery.Common;
using Gallery.Contract;
using Gallery.Entity;
using Gallery.Model;
using CALVOVIA.Model;
using CALVOVIA.Utilities;

namespace Gallery.BLL
{
  public class SettingBo : BoBase<SettingBo>
  {
    #region Private field
    private ISettingDao _settingDao = DaoFactory.SettingDao;
    #endregion

    #region Public method
    public bool SaveSpaceSetting(SpaceSetting setting)
    {
      // Each save reloads its SettingCM cache only on success, so a failed save leaves the cached
      // values unchanged.
      var isSuccess = _settingDao.SaveSetting(setting);
      if (isSuccess)
        SettingCM.ReloadSpaceSetting();
      return isSuccess;
    }

    public bool SavePluginSetting(PluginSetting setting)
    {
      var isSuccess = _settingDao.SaveSetting(setting);
      if (isSuccess)
        SettingCM.ReloadPluginSetting();
      return isSuccess;
    }

    public bool SaveProfileSetting(ProfileSetting setting)
    {
      var isSuccess = _settingDao.SaveSetting(setting);
      if (isSuccess)
        SettingCM.ReloadProfileSetting();
      return isSuccess;
    }

    /// <summary>
    /// 上传空间头像：为 Vars.AVATAR_SIZE_LIST 中每个尺寸生成 static/profile/{宽}_{高}.png
    /// </summary>
    public bool UploadSpaceAvatar(Stream stream)
    {
      try
      {
        using (var image = Image.FromStream(stream))
        {
          var directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "static", "profile");
          // Creates static/profile if it is missing; the call does nothing if the folder already
          // exists.
          Directory.CreateDirectory(directory);
          foreach (var size in Vars.AVATAR_SIZE_LIST)
          {
            // Each avatar is stretched to the exact size, so the ratio is not kept, unlike photo
            // thumbnails. Sizes written before an exception stay on disk.
            using (var avatar = new Bitmap(image, size[0], size[1]))
              avatar.Save(Path.Combine(directory, size[0] + "_" + size[1] + ".png"), ImageFormat.Png);
          }
        }
        return true;
      }
      catch (Exception e)
      {
        LogHelper.WriteLog(e);
        this.InfoPot.Throw<FailedToUploadImageError>();
        return false;
      }
    }

    /// <summary>
    /// 上传网站图标，保存为站点根的 favicon.ico
    /// </summary>
    public bool UploadFavoriteIcon(Stream stream)
    {
      // The stream is written as favicon.ico as is; its format is not checked.
      var isSuccess = LogicHelper.SaveFile(stream, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "favicon.ico"));
      if (!isSuccess)
        this.InfoPot.Throw<FailedToUploadFileError>();
      return isSuccess;
    }
    #endregion
  }
}
