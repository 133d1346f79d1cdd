/*
 * Storage for posts, with paging through PagerInfo. A null status matches every status, as
 * PostBo's type-only query passes it. AddPost and UpdatePost return the post Id, which PostBo
 * treats as failed when it is not above 0.
 */
using System.Collections.Generic;
using CALVOVIA.Model;
using Gallery.Entity;

namespace Gallery.Contract
{
    /// <summary>
    /// 文章访问接口
    /// </summary>
    public interface IPostDao
    {
        Post GetPost(int postId);

        List<Post> GetPostList(PostStatus? status, PagerInfo pagerInfo);

        List<Post> GetPostList(PostStatus? status, PostType type, PagerInfo pagerInfo);

        List<Post> GetPostList(PostStatus? status, int tagId, PagerInfo pagerInfo);

        List<Post> GetArchivePostList(PostStatus? status, int year, int month, PagerInfo pagerInfo);

        List<Post> SearchPostList(PostStatus? status, string keywords, PagerInfo pagerInfo);

        List<Archive> GetAllArchives();

        int AddPost(Post post);

        int UpdatePost(Post post);

        bool UpdatePostStatus(int postId, PostStatus status);

        bool DeletePost(int postId);
    }
}
