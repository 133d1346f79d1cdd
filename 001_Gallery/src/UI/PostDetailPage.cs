/*
 * Shows one post chosen by the PostId request value. LoadPostDetail fetches it and swaps in a
 * blank Post when the post is missing, or when it is not public and the visitor is not logged in.
 * For a post with a positive id, it selects the requested page break, builds a pager over the
 * breaks and loads the post's photos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;
using CALVOVIA.Model;

using Gallery.BLL;
using Gallery.Common;
using Gallery.CL;
using Gallery.Entity;
using Gallery.Model;

namespace Gallery.UI {
    public class PostDetailPage : MainPageBase {
        private PostBo _postBo = BoBase<PostBo>.New;
        private PhotoBo _photoBo = BoBase<PhotoBo>.New;
        private TagBo _tagBo = BoBase<TagBo>.New;

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            LoadPostDetail();
        }

        protected override string TruePageTitle {
            get {
                // ThePost is assigned in OnLoad, so this title can only be read after
                // LoadPostDetail has run.
                return string.Format("{0}", ThePost.Title);
            }
        }

        #region Load
        protected int PostId { get; private set; }
        protected Post ThePost { get; private set; }
        protected PageBreak PostPageBreak { get; private set; }
        protected XPager PostContentPager { get; private set; }
        protected List<Photo> PhotoList { get; private set; }

        private void LoadPostDetail() {
            PostId = Helper.Get<int>("PostId", 0);
            ThePost = _postBo.GetPost(PostId);
            // && binds tighter than ||, so the post is replaced when it is missing, or when it is
            // not public and the visitor is not logged in; logged-in users also see non-public
            // posts.
            if (ThePost == null
                || ThePost.Status != PostStatus.Public
                    && !IsLogin) {
                ThePost = new Post();
            }
            // Only a post with a positive PostId gets page breaks and photos.
            if (ThePost.PostId > 0) {
                if (ThePost.PageBreakList != null && ThePost.PageBreakList.Count > 0) {
                    // pb is 1-based and defaults to 1. With 3 breaks, pb=2 selects
                    // PageBreakList[1]; pb=0 or pb=4 leaves PostPageBreak null while the pager is
                    // still built.
                    int pageIndex = Helper.Get<int>("pb", 1);
                    if (pageIndex > 0 && ThePost.PageBreakList.Count >= pageIndex) {
                        PostPageBreak = ThePost.PageBreakList[pageIndex - 1];
                    }
                    PostContentPager = new XPager(pageIndex, 1, ThePost.PageBreakList.Count);
                    switch (ThePost.Type) {
                        case PostType.Article:
                        // The default shares the Article branch, so any other type gets
                        // Article-style page links.
                        default:
                            PostContentPager.UrlFormat = MakeArticlePageBreakUrlFormat(ThePost.PostId);
                            break;
                        case PostType.Gallery:
                            PostContentPager.UrlFormat = MakeGalleryPageBreakUrlFormat(ThePost.PostId);
                            break;
                        case PostType.Topic:
                            PostContentPager.UrlFormat = MakeTopicPageBreakUrlFormat(ThePost.PostId);
                            break;
                    }
                    PostContentPager.NoDataInfo = "";
                    PostContentPager.CountInfo = "";
                }

                PhotoList = _photoBo.GetPhotoList(PostId);
            }

        }
        #endregion

    }
}
