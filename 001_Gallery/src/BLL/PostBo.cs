/*
 * Saves and deletes posts, and keeps their tags, pending uploads and the TagCM and PostCM caches
 * in step. SavePost first adds or updates the post. For a new post, it then moves photos and
 * attachments still under post Id 0 to that post. Next it makes sure every tag name exists, links
 * the post to its current tag Ids and unlinks tags dropped since the stored version. Finally it
 * reloads the tag and archive caches. The list queries pass straight through to IPostDao.
 */
using System.Collections.Generic;
using System.Linq;
using Gallery.CL;
using Gallery.Common;
using Gallery.Contract;
using Gallery.Entity;
using Gallery.Model;
using CALVOVIA.Model;

namespace Gallery.BLL
{
  public class PostBo : BoBase<PostBo>
  {
    #region Private field
    private IPostDao _postDao = DaoFactory.PostDao;
    private ITagDao _tagDao = DaoFactory.TagDao;
    private IPhotoDao _photoDao = DaoFactory.PhotoDao;
    #endregion

    #region Public method
    /// <summary>
    /// 保存文章：PostId 不大于 0 时添加，否则修改；同时保存标签并更新存档
    /// </summary>
    /// <returns>文章Id，失败时为 0</returns>
    public int SavePost(Post post)
    {
      Post oldPost = null;
      int postId;
      if (post.PostId <= 0)
      {
        postId = _postDao.AddPost(post);
        if (postId > 0)
        {
          //新文章保存前上传的图片和附件（PostId 为 0）归入该文章
          var photoIds = _photoDao.GetPhotoList(0, LogicHelper.ConvertToPhotoType(post.Type)).Select(item => item.PhotoId).ToList();
          if (photoIds.Count > 0)
            _photoDao.SavePhotosToPost(photoIds, postId);

          var attachBo = AttachFileBo.New;
          var attachIds = attachBo.GetAttachFileList(0, LogicHelper.ConvertToAttachType(post.Type)).Select(item => item.AttachId).ToList();
          if (attachIds.Count > 0)
            attachBo.SaveAttachFilesToPost(attachIds, postId);
        }
      }
      else
      {
        oldPost = _postDao.GetPost(post.PostId);
        // Updating a post that no longer exists gives 0 and leads to the ActionFailedError below.
        postId = oldPost == null ? 0 : _postDao.UpdatePost(post);
      }

      if (postId <= 0)
      {
        this.InfoPot.Throw<ActionFailedError>();
        return 0;
      }

      //保存标签，修改时去掉不再使用的标签
      var tagNames = post.TagNameList;
      // Names are saved first so that the lookup below finds an Id for every name, including new
      // ones.
      _tagDao.SaveTagNames(tagNames);
      var tagIds = _tagDao.GetTagList(tagNames).Select(tag => tag.TagId).ToList();
      var removeTagIds = new List<int>();
      if (oldPost != null)
        removeTagIds = _tagDao.GetTagList(oldPost.TagNameList).Select(tag => tag.TagId).Except(tagIds).ToList();
      _tagDao.SavePostTags(postId, tagIds, removeTagIds);
      TagCM.ReloadAllTagList();
      PostCM.ReloadAllArchives();

      return postId;
    }

    /// <summary>
    /// 删除文章及其图片文件
    /// </summary>
    public bool DeletePost(int postId)
    {
      var post = _postDao.GetPost(postId);
      if (post == null)
        return false;

      // The photo list is read before the delete; the files are removed only if the delete
      // succeeds.
      var photoList = _photoDao.GetPhotoList(postId);
      var isSuccess = _postDao.DeletePost(postId);
      if (isSuccess)
      {
        photoList.ForEach(PhotoBo.DeletePhotoFiles);
        TagCM.ReloadAllTagList();
        PostCM.ReloadAllArchives();
      }

      return isSuccess;
    }

    public Post GetPost(int postId)
    {
      return _postDao.GetPost(postId);
    }

    public List<Post> GetPostList(PostStatus status, PagerInfo pagerInfo)
    {
      return _postDao.GetPostList(status, pagerInfo);
    }

    public List<Post> GetPostList(PostStatus status, PostType type, PagerInfo pagerInfo)
    {
      return _postDao.GetPostList(status, type, pagerInfo);
    }

    /// <summary>
    /// 指定类型的所有状态的文章
    /// </summary>
    public List<Post> GetPostList(PostType type, PagerInfo pagerInfo)
    {
      // A null status asks for posts in any status.
      return _postDao.GetPostList(null, type, pagerInfo);
    }

    /// <summary>
    /// 带有指定标签的文章；标签不存在时为空列表
    /// </summary>
    public List<Post> GetPostList(PostStatus status, string tagName, PagerInfo pagerInfo)
    {
      var tag = _tagDao.GetTagList(new[] { tagName }).FirstOrDefault();
      if (tag == null)
      {
        // Set to 0 so that a pager built from it shows no pages.
        pagerInfo.RecordCount = 0;
        return new List<Post>();
      }

      return _postDao.GetPostList(status, tag.TagId, pagerInfo);
    }

    public List<Post> SearchPostList(PostStatus status, string keywords, PagerInfo pagerInfo)
    {
      return _postDao.SearchPostList(status, keywords, pagerInfo);
    }

    public List<Post> GetArchivePostList(PostStatus status, int year, int month, PagerInfo pagerInfo)
    {
      return _postDao.GetArchivePostList(status, year, month, pagerInfo);
    }
    #endregion
  }
}
