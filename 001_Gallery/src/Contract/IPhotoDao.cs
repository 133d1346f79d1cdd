/*
 * Storage for photo rows. Post Id 0 holds photos uploaded before their post exists, and
 * SavePhotosToPost moves them. The grouped GetPhotoList returns up to number photos per post Id.
 */
using System.Collections.Generic;
using Gallery.Entity;

namespace Gallery.Contract
{
    /// <summary>
    /// 图片访问接口
    /// </summary>
    public interface IPhotoDao
    {
        Photo GetPhoto(int photoId);

        List<Photo> GetPhotoList(int postId);

        List<Photo> GetPhotoList(int postId, PhotoType type);

        Dictionary<int, List<Photo>> GetPhotoList(IEnumerable<int> postIds, int number);

        int AddPhoto(Photo photo);

        bool DeletePhoto(int photoId);

        bool SavePhotosToPost(IEnumerable<int> photoIds, int postId);
    }
}
