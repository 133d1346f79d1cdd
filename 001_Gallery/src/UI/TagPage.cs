/*
 * Lists, page by page, the public posts that carry the tag named in the TagName GET parameter. The
 * tag name drives the query, the page title and the pager links. The gallery posts on the page get
 * their photos in one call.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;
using CALVOVIA.Model;

using Gallery.BLL;
using Gallery.CL;
using Gallery.Common;
using Gallery.Entity;

namespace Gallery.UI {
    public class TagPage : MainPageBase {
        private PostBo _postBo = BoBase<PostBo>.New;
        private PhotoBo _photoBo = BoBase<PhotoBo>.New;

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            LoadPostList();
        }

        #region Load
        protected override string TruePageTitle {
            get {
                // The title is the raw tag name from the request; an empty value makes PageTitle
                // show only the meta title.
                return TagName;
            }
        }

        protected string TagName { get; private set; }
        protected XPager PostPager { get; private set; }
        protected List<Post> PostList { get; private set; }
        protected Dictionary<int, List<Photo>> PhotoDic { get; private set; }
        private void LoadPostList() {
            TagName = Helper.Get("TagName", HttpMethod.Get);
            PagerInfo pager = new PagerInfo();
            pager.PageIndex = PageIndex;
            pager.PageSize = PageSize;
            // Same pager rule as the other lists: GetPostList must fill RecordCount, which is read
            // with .Value below.
            PostList = _postBo.GetPostList(PostStatus.Public, TagName, pager);

            List<int> gallerPostIds = new List<int>();
            PostList.ForEach(post => {
                if (post.Type == PostType.Gallery) {
                    gallerPostIds.Add(post.PostId);
                }
            });

            // With no gallery posts there is no photo query, and PhotoDic is an empty, non-null
            // dictionary.
            if (gallerPostIds != null && gallerPostIds.Count > 0) {
                PhotoDic = _photoBo.GetPhotoList(gallerPostIds, 5);
            }
            else {
                PhotoDic = new Dictionary<int, List<Photo>>();
            }

            PostPager = new XPager(pager);
            PostPager.ID = "PostPager";
            // Page links reuse the encoded tag name, so page 2 formats to Tag/<encoded name>-p2.
            PostPager.UrlFormat = MakePagerTagUrlFormat(TagName);
            PostPager.CountInfo = string.Format(
                "共有{0}条数据",
                pager.RecordCount.Value
                );
            PostPager.NoDataInfo = "没有数据";
        }
        #endregion
    }
}
