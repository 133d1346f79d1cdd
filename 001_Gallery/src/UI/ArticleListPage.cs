/*
 * Lists public posts of the Article type one page at a time. OnLoad first lets the base class
 * resolve the login state and site settings, then LoadPostList queries one page of posts and
 * builds a pager whose links use the ArticleList-p{0} format.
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
    public class ArticleListPage : MainPageBase {
        private PostBo _postBo = BoBase<PostBo>.New;

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            LoadPostList();
        }

        protected override string TruePageTitle {
            get {
                return "文章列表";
            }
        }

        #region Load
        protected XPager PostPager { get; private set; }
        protected List<Post> PostList { get; private set; }
        private void LoadPostList() {
            PagerInfo pager = new PagerInfo();
            pager.PageIndex = PageIndex;
            pager.PageSize = PageSize;
            // GetPostList gets the pager object and must fill its RecordCount, because CountInfo
            // below reads it with .Value, which throws if it is still null.
            PostList = _postBo.GetPostList(PostStatus.Public, PostType.Article, pager);

            PostPager = new XPager(pager);
            PostPager.UrlFormat = MakePagerArticleListUrlFormat();
            PostPager.CountInfo = string.Format(
                "共有{0}条数据",
                pager.RecordCount.Value
                );
            PostPager.NoDataInfo = "没有数据";
        }
        #endregion
    }
}
