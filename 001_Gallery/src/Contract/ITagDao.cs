/*
 * Tag storage: lookup by names or by an Id string, saving names, and adding and removing a post's
 * tag links in one call.
 */
using System.Collections.Generic;
using Gallery.Entity;

namespace Gallery.Contract
{
    /// <summary>
    /// 标签访问接口
    /// </summary>
    public interface ITagDao
    {
        List<Tag> GetTagList(IEnumerable<string> tagNames);

        List<Tag> GetTagList(string tagIds);

        List<Tag> GetAllTags();

        int SaveTagNames(IEnumerable<string> tagNames);

        int SavePostTags(int postId, IEnumerable<int> tagIds, IEnumerable<int> removeTagIds);
    }
}
