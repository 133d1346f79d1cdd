/*
 * Home page that lists public posts page by page. LoadPostList fetches one page, collects the ids
 * of posts whose type is Gallery, loads their photos in one call, and builds the pager.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;
using CALVOVIA.Model;
using CALVOVIA.Utilities;

using Gallery.BLL;
using Gallery.Common;
using Gallery.Entity;
using Gallery.Model;

namespace Gallery.UI {
    public class IndexPage : MainPageBase {
        private PostBo _postBo = BoBase<PostBo>.New;
        private PhotoBo _photoBo = BoBase<PhotoBo>.New;

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            LoadPostList();
        }

        protected override string TruePageTitle {
            get {
                // An empty title makes PageTitle fall back to the site MetaTitle alone.
                return "";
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
            // No PostType is passed here, unlike the list pages, so the filter below picks the
            // Gallery entries out of the result for photo lookups.
            PostList = _postBo.GetPostList(PostStatus.Public, pager);

            List<int> gallerPostIds = new List<int>();
            PostList.ForEach(post => {
                if (post.Type == PostType.Gallery) {
                    gallerPostIds.Add(post.PostId);
                }
            });

            // An empty id list skips the query and leaves an empty dictionary, so PhotoDic is
            // never null.
            if (gallerPostIds != null && gallerPostIds.Count > 0) {
                PhotoDic = _photoBo.GetPhotoList(gallerPostIds, 5);
            }
            else {
                PhotoDic = new Dictionary<int, List<Photo>>();
            }

            PostPager = new XPager(pager);
            // The pager gets an explicit ID and p{0} links; for example, page 2 formats to WebRoot
            // + "p2" + URL_SUFFIX.
            PostPager.ID = "PostPager";
            PostPager.UrlFormat = MakeHomePagerUrlFormat();
            PostPager.CountInfo = string.Format(
                "共有{0}条数据",
                pager.RecordCount.Value
                );
            PostPager.NoDataInfo = "没有数据";
        }
        #endregion
    }
}
