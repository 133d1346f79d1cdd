/*
 * Data access for attachment files: lookup by Id, or by owner Id and type, plus add, rename,
 * delete and moving a set of attachments to a post. SavePost uses this move for attachments still
 * under owner 0.
 */
using System.Collections.Generic;
using Gallery.Entity;

namespace Gallery.Contract
{
    /// <summary>
    /// 附件访问接口
    /// </summary>
    public interface IAttachFileDao
    {
        AttachFile GetAttachFile(int attachFileId);

        List<AttachFile> GetAttachFileList(int targetId);

        List<AttachFile> GetAttachFileList(int targetId, AttachBelongTypes type);

        int AddAttachFile(AttachFile attachFile);

        bool RenameAttachFile(int attachId, string name);

        bool DeleteAttachFile(int attachFileId);

        bool SaveAttachFilesToPost(IEnumerable<int> attachFileIds, int targetId);
    }
}
