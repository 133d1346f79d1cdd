/*
 * Lists public Gallery posts page by page together with their photos. LoadPostList fetches one
 * page of posts, collects the ids of the gallery posts, and asks PhotoBo for their photos in a
 * single call with the argument 5. It then builds a pager with GalleryList-p{0} links and count
 * texts.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;
using CALVOVIA.Model;
using CALVOVIA.Utilities;

using Gallery.BLL;
using Gallery.CL;
using Gallery.Common;
using Gallery.Entity;

namespace Gallery.UI {
    public class GalleryListPage : MainPageBase {
        private PostBo _postBo = BoBase<PostBo>.New;
        private PhotoBo _photoBo = BoBase<PhotoBo>.New;

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            LoadPostList();
        }

        protected override string TruePageTitle {
            get {
                return "图集列表";
            }
        }

        #region Load
        protected XPager PostPager { get; private set; }
        protected List<Post> PostList { get; private set; }
        protected Dictionary<int, List<Photo>> PhotoDic { get; private set; }
        private void LoadPostList() {
            PagerInfo pager = new PagerInfo();
            pager.PageIndex = PageIndex;
            pager.PageSize = PageSize;
            // GetPostList must fill RecordCount on this pager, because the CountInfo text below
            // reads it with .Value.
            PostList = _postBo.GetPostList(PostStatus.Public, PostType.Gallery, pager);

            List<int> gallerPostIds = new List<int>();
            PostList.ForEach(post => {
                if (post.Type == PostType.Gallery) {
                    gallerPostIds.Add(post.PostId);
                }
            });

            // With no gallery ids the photo query is skipped and PhotoDic becomes an empty
            // dictionary, so PhotoDic is never null after this method.
            if (gallerPostIds != null && gallerPostIds.Count > 0) {
                PhotoDic = _photoBo.GetPhotoList(gallerPostIds, 5);
            }
            else {
                PhotoDic = new Dictionary<int, List<Photo>>();
            }

            PostPager = new XPager(pager);
            PostPager.UrlFormat = MakePagerGalleryListUrlFormat();
            PostPager.CountInfo = string.Format(
                "共有{0}条数据",
                pager.RecordCount.Value
                );
            PostPager.NoDataInfo = "没有数据";
        }
        #endregion
    }
}
