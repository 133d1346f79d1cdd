/*
 * Stores uploaded photos. LogicHelper.SaveFile writes the original, then UploadPhoto writes one
 * thumbnail per entry of Vars.THUMB_SIZE_LIST, and the database row is added only after all files
 * are written. ThumbPath is kept as a format pattern with {0} and {1}, so DeletePhotoFiles can
 * rebuild every thumbnail name from the same size list. Deletion removes the row first and removes
 * the files only if that succeeded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Gallery.Common;
using Gallery.Contract;
using Gallery.Entity;
using Gallery.Model;
using CALVOVIA.Model;
using CALVOVIA.Utilities;

namespace Gallery.BLL
{
  public class PhotoBo : BoBase<PhotoBo>
  {
    #region Private field
    private IPhotoDao _photoDao = DaoFactory.PhotoDao;
    #endregion

    #region Public method
    /// <summary>
    /// 上传图片：保存原图和 Vars.THUMB_SIZE_LIST 中每个尺寸的缩略图；
    /// ThumbPath 以 {0}、{1} 代表宽、高，如 static/photo/123/beach_{0}x{1}.jpg
    /// </summary>
    /// <returns>图片Id，失败时为 0</returns>
    public int UploadPhoto(Photo photo)
    {
      var savedPath = LogicHelper.SaveFile(photo.SourceFileStream, photo.SourceFileName, "photo");
      if (string.IsNullOrEmpty(savedPath))
      {
        this.InfoPot.Throw<FailedToUploadImageError>();
        return 0;
      }

      photo.SavePath = savedPath;
      // Example: "static/photo/123/beach.jpg" gives "static/photo/123/beach_{0}x{1}.jpg";
      // backslashes from GetDirectoryName become "/".
      photo.ThumbPath = Path.GetDirectoryName(savedPath).Replace('\\', '/') + "/"
        + Path.GetFileNameWithoutExtension(savedPath) + "_{0}x{1}" + Path.GetExtension(savedPath);

      try
      {
        using (var image = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, savedPath)))
        {
          foreach (var size in Vars.THUMB_SIZE_LIST)
          {
            // Fits the image inside the box without enlarging it and keeps its ratio. For example,
            // 1600x1200 into 400x300 gives a scale of 0.25 and a 400x300 thumbnail, while 200x100
            // into 400x300 gives 2, which is capped to 1.
            var scale = Math.Min(1.0, Math.Min((double)size[0] / image.Width, (double)size[1] / image.Height));
            // Kept at 1 pixel or more, since a very thin image could round to 0, which Bitmap
            // rejects.
            var width = Math.Max(1, (int)(image.Width * scale));
            var height = Math.Max(1, (int)(image.Height * scale));
            using (var thumb = new Bitmap(image, width, height))
              thumb.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format(photo.ThumbPath, size[0], size[1])), image.RawFormat);
          }
        }
      }
      catch (Exception e)
      {
        //不是图片
        LogHelper.WriteLog(e);
        // On an exception, such as a file that is not an image, this removes the original and any
        // thumbnails already written.
        DeletePhotoFiles(photo);
        this.InfoPot.Throw<FailedToUploadImageError>();
        return 0;
      }

      return _photoDao.AddPhoto(photo);
    }

    /// <summary>
    /// 删除图片及其文件
    /// </summary>
    public bool DeletePhoto(int photoId)
    {
      var photo = _photoDao.GetPhoto(photoId);
      if (photo == null)
        return false;

      var isSuccess = _photoDao.DeletePhoto(photoId);
      if (isSuccess)
        DeletePhotoFiles(photo);
      return isSuccess;
    }

    public List<Photo> GetPhotoList(int postId)
    {
      return _photoDao.GetPhotoList(postId);
    }

    public List<Photo> GetPhotoList(int postId, PhotoType type)
    {
      return _photoDao.GetPhotoList(postId, type);
    }

    /// <summary>
    /// 每篇文章最多 number 张图片，按文章Id分组
    /// </summary>
    public Dictionary<int, List<Photo>> GetPhotoList(IEnumerable<int> postIds, int number)
    {
      return _photoDao.GetPhotoList(postIds, number);
    }

    /// <summary>
    /// 删除图片的原图和缩略图文件
    /// </summary>
    public static void DeletePhotoFiles(Photo photo)
    {
      LogicHelper.DeleteFile(photo.SavePath);
      foreach (var size in Vars.THUMB_SIZE_LIST)
        LogicHelper.DeleteFile(string.Format(photo.ThumbPath, size[0], size[1]));
    }
    #endregion
  }
}
