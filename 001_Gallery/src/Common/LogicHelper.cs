/*
 * File helpers that store uploads below the application base directory, plus enum conversions from
 * post type. The three-argument SaveFile builds a relative path with GenerateVirtualSavePath and
 * writes the stream there through the two-argument SaveFile. It then returns that relative path,
 * which DeleteFile later resolves against the same base directory.
 */
using System;
using System.IO;
using Gallery.Entity;
using CALVOVIA.Utilities;

namespace Gallery.Common
{
  /// <summary>
  /// 逻辑辅助类
  /// </summary>
  public class LogicHelper
  {
    /// <summary>
    /// 保存文件
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="savePath"></param>
    /// <returns></returns>
    public static bool SaveFile(Stream stream, string savePath)
    {
      try
      {
        var fileDirectory = Path.GetDirectoryName(savePath);

        if (!Directory.Exists(fileDirectory))
          Directory.CreateDirectory(fileDirectory);

        // The whole stream is buffered in memory. Read may return fewer bytes than asked for, so
        // the loop repeats until the buffer is full or the stream ends. The stream must support
        // Length and Position, and it is left positioned at its end.
        var data = new byte[stream.Length];
        stream.Position = 0;
        int offset = 0, count;
        while (offset < data.Length && (count = stream.Read(data, offset, data.Length - offset)) > 0)
          offset += count;

        // FileMode.Create overwrites any file already at that path.
        using (var fileStream = new FileStream(savePath, FileMode.Create))
          fileStream.Write(data, 0, data.Length);

        return true;
      }
      catch (Exception e)
      {
        // Any failure, from creating the folder to writing the file, is logged and returned as
        // false.
        LogHelper.WriteLog(e);
        return false;
      }
    }

    /// <summary>
    /// 删除指定虚拟路径的文件
    /// </summary>
    /// <param name="saveVirtualPath"></param>
    public static void DeleteFile(string saveVirtualPath)
    {
      if (string.IsNullOrEmpty(saveVirtualPath))
        return;

      var savedPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, saveVirtualPath);

      // A missing file is ignored and delete errors are only logged, so the method returns
      // normally in both cases.
      try
      {
        if (File.Exists(savedPath))
          File.Delete(savedPath);
      }
      catch (Exception e)
      {
        LogHelper.WriteLog(e);
      }
    }

    /// <summary>
    /// 生成生成文件保存的虚拟路径
    /// </summary>
    /// <param name="sourceFileName">原文件名</param>
    /// <param name="typeDir">文件对应的分类目录路径</param>
    /// <returns></returns>
    public static string GenerateVirtualSavePath(string sourceFileName, string typeDir)
    {
      var fileName = Path.GetFileName(sourceFileName);
      var code = Guid.NewGuid().ToString();
      // The hash of a new GUID string picks a numbered folder, so uploads with the same file name
      // usually land in different folders. For example, a.jpg with typeDir attach becomes
      // static/attach/<number>/a.jpg.
      var dirCode = Math.Abs(code.GetHashCode());
      var savedVirtualPath = "static/" + typeDir + "/" + dirCode + "/" + fileName;
      return savedVirtualPath;
    }

    /// <summary>
    /// 保存文件
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="sourceFileName"></param>
    /// <param name="dir">保存到文件夹的相对路径</param>
    /// <returns>保存后返回的相对路径</returns>
    public static string SaveFile(Stream stream, string sourceFileName, string dir)
    {
      var virtualSavePath = LogicHelper.GenerateVirtualSavePath(sourceFileName, dir);
      var savePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, virtualSavePath);
      var isSuccess = LogicHelper.SaveFile(stream, savePath);

      return isSuccess ? virtualSavePath : null;
    }

    /// <summary>
    /// 转换PostType为PhotoType
    /// </summary>
    /// <returns></returns>
    public static PhotoType ConvertToPhotoType(PostType postType)
    {
      // Any PostType other than the three listed falls back to Article; ConvertToAttachType below
      // does the same.
      var photoType = PhotoType.Article;
      switch (postType)
      {
        case PostType.Article :
          photoType = PhotoType.Article;
          break;
        case PostType.Gallery:
          photoType = PhotoType.Gallery;
          break;
        case PostType.Topic:
          photoType = PhotoType.Topic;
          break;
      }

      return photoType;
    }

    /// <summary>
    /// 通过文章类型获取附件归属类型
    /// </summary>
    /// <param name="postType"></param>
    /// <returns></returns>
    public static AttachBelongTypes ConvertToAttachType(PostType postType)
    {
      var attachType = AttachBelongTypes.Article;
      switch (postType)
      {
        case PostType.Article:
          attachType = AttachBelongTypes.Article;
          break;
        case PostType.Gallery:
          attachType = AttachBelongTypes.Gallery;
          break;
        case PostType.Topic:
          attachType = AttachBelongTypes.Topic;
          break;
      }
      return attachType;
    }
  }
}
