/*
 * Manages attachment files for the business layer, mostly by passing calls straight to the
 * attachment DAO. An upload stores the file on disk and then records it in the database.
 * LogicHelper.SaveFile writes the stream under a generated relative path, and Size, MD5 and that
 * path are filled in before the record is inserted. A delete runs the other way: it removes the
 * record first and the file on disk only afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Gallery.Common;
using Gallery.Contract;
using Gallery.Entity;
using Gallery.Model;
using CALVOVIA.Model;
using CALVOVIA.Utilities;

namespace Gallery.BLL
{
  public class AttachFileBo : BoBase<AttachFileBo>
  {
    #region Private field
    private ISettingDao _settingDao = DaoFactory.SettingDao;
    private IAttachFileDao _attachFileDao = DaoFactory.AttachFileDao;
    #endregion

    #region Public method
    /// <summary>
    /// 获取指定对象下的附件列表
    /// </summary>
    /// <param name="targetId">关联对象的Id</param>
    /// <returns></returns>
    public List<AttachFile> GetAttachFileList(int targetId)
    {
      List<AttachFile> attachFileList = _attachFileDao.GetAttachFileList(targetId);
      return attachFileList;
    }

    /// <summary>
    /// 获取指定对象下的附件列表
    /// </summary>
    /// <param name="targetId">关联对象的Id</param>
    /// <param name="type">附件归属对象类型</param>
    /// <returns></returns>
    public List<AttachFile> GetAttachFileList(int targetId, AttachBelongTypes type)
    {
      List<AttachFile> attachFileList = _attachFileDao.GetAttachFileList(targetId, type);
      return attachFileList;
    }
    
    /// <summary>
    /// 上传附件
    /// </summary>
    /// <param name="attachFile"></param>
    /// <returns></returns>
    public int UploadAttachFile(AttachFile attachFile)
    {
      int attachFileId = 0;

      try
      {
        // Writes the file into a randomly numbered folder below static/attach and returns its
        // relative path, or null when the write failed.
        var savedPath = LogicHelper.SaveFile(attachFile.FileStream, attachFile.SourceFileName, "attach");
        if (string.IsNullOrEmpty(savedPath))
        {
          this.InfoPot.Throw<FailedToUploadImageError>();
          return 0;
        }

        // SaveFile reads the stream through to its end, so it is rewound here so that the MD5
        // starts from the first byte.
        attachFile.FileStream.Position = 0;
        attachFile.Size = attachFile.FileStream.Length;
        attachFile.MD5 = IOHelper.ComputeFileMD5Code(attachFile.FileStream);
        // The stored path is relative to the application base directory, the same base that
        // LogicHelper.DeleteFile later combines it with.
        attachFile.Path = savedPath;

        attachFileId = _attachFileDao.AddAttachFile(attachFile);
      }
      catch (Exception e)
      {
        LogHelper.WriteLog(e);
        attachFileId = 0;
      }

      return attachFileId;
    }

    /// <summary>
    /// 重命名附件
    /// </summary>
    /// <param name="attachId"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool RenameAttachFile(int attachId, string name)
    {
      var isSuccess = _attachFileDao.RenameAttachFile(attachId, name);
      return isSuccess;
    }

    /// <summary>
    /// 删除指定Id的附件
    /// </summary>
    /// <param name="attachFileId"></param>
    /// <returns></returns>
    public bool DeleteAttachFile(int attachFileId)
    {
      // The record is read first because its Path is needed to find the file once the record is
      // gone; an unknown id returns false.
      var attachFile = _attachFileDao.GetAttachFile(attachFileId);
      if (attachFile == null)
        return false;

      var isSuccess = _attachFileDao.DeleteAttachFile(attachFileId);
      try
      {
        // The file is removed only after the database delete reports success, so a failed delete
        // leaves both the record and the file in place.
        if (isSuccess)
          LogicHelper.DeleteFile(attachFile.Path);
      }
      catch (Exception e)
      {
        LogHelper.WriteLog(e);
        isSuccess = false;
      }

      return isSuccess;
    }

    /// <summary>
    /// 绑定附件到文章
    /// </summary>
    /// <param name="attachFileIds"></param>
    /// <param name="targetId"></param>
    /// <returns></returns>
    public bool SaveAttachFilesToPost(IEnumerable<int> attachFileIds, int targetId)
    {
      var isSuccess = _attachFileDao.SaveAttachFilesToPost(attachFileIds, targetId);
      return isSuccess;
    }
    #endregion
  }
}
