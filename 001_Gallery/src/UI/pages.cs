/*
 * Server-side page classes read query-string parameters when they load, run one paged post query
 * through a business object, and expose the results and a configured pager control as protected
 * properties for the page markup. The search and date-archive pages also collect the IDs of
 * gallery-type posts on the current page and fetch photo lists for them in one batched call. The
 * topic, article and gallery manager pages each fix a post type and take an optional status from
 * the query string, and that status is then carried into every pager link. In each loading page, a
 * PagerInfo is filled with PageIndex and PageSize, passed to the query, and read back for its
 * record count only after the query has run.
 */
using Gallery.BLL;
using Gallery.Entity;
using Gallery.Model;
using System;
using System.Collections.Generic;

using CALVOVIA.Common;
using CALVOVIA.Model;
using CALVOVIA.MVC;
using CALVOVIA.Utilities;

namespace Gallery.UI
{
    /// <summary>
    /// 站点搜索页
    /// </summary>
    public class SearchPage : MainPageBase
    {
        private PostBo _postBo = CALVOVIA.Model.BoBase<PostBo>.New;
        /// <summary>
        /// The photo business object is called only when the current page of results contains at
        /// least one gallery post.
        /// </summary>
        private PhotoBo _photoBo = CALVOVIA.Model.BoBase<PhotoBo>.New;

        #region 加载
        /// <summary>
        /// 加载
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // None of the view properties below are set until this call returns, so nothing should
            // read them earlier in the page lifecycle.
            LoadPostList();
        }
        #endregion

        #region TruePageTitle 获取实际页面标题
        /// <summary>
        /// 获取实际页面标题
        /// </summary>
        protected override string TruePageTitle
        {
            get
            {
                // Depends on Keywords having been set by LoadPostList. Before that it is null, and
                // concatenation turns null into an empty string, so the title is just the suffix.
                return Keywords + " | 搜索结果";
            }
        }
        #endregion

        #region 数据加载
        /// <summary>
        /// 加载文章列表
        /// </summary>
        private void LoadPostList()
        {
            // 获取输入参数
            this.Keywords = base.Helper.Get("kw", HttpMethod.Get, string.Empty).Trim();
          
            // 获取分页参数
            var pager = new PagerInfo();
            // The same PagerInfo instance is both input and output: the page position goes in
            // here, and RecordCount is read back from it further down.
            pager.PageIndex = PageIndex;
            pager.PageSize = PageSize;
            // 加载文章列表
            PostList = _postBo.SearchPostList(PostStatus.Public, Keywords, pager);
            // 获取图集Id
            var gallerPostIds = new List<int>();
            // Only gallery-type posts are collected, in list order. Other post types get no photo
            // lookup.
            PostList.ForEach(post =>
            {
                if (post.Type == PostType.Gallery)
                {
                    gallerPostIds.Add(post.PostId);
                }
            });
            // When there are no gallery posts, the batch call is skipped and PhotoDic becomes an
            // empty dictionary rather than staying null, so the view can look up entries without a
            // null check.
            if (gallerPostIds != null && gallerPostIds.Count > 0)
            {
                // 加载图集缩略图
                PhotoDic = _photoBo.GetPhotoList(gallerPostIds,5);
            }
            else
            {
                PhotoDic = new Dictionary<int, List<Photo>>();
            }
            // 初始化分页控件
            PostPager = new CALVOVIA.Model.XPager(pager);
            PostPager.ID = "PostPager";
            // The URL format is derived from the trimmed keywords, so each page link depends on
            // the current search text.
            PostPager.UrlFormat = MakePagerSearchResultUrlFormat(Keywords);
            // RecordCount is nullable and is read with .Value, so this line throws
            // InvalidOperationException if the query above left it unset. It must stay after the
            // query call.
            PostPager.CountInfo = string.Format("共有{0}条数据", pager.RecordCount.Value);
            PostPager.NoDataInfo = "没有数据";
        }
        #endregion

        #region 视图
        /// <summary>
        /// 关键字
        /// </summary>
        protected string Keywords { get; private set; }

        /// <summary>
        /// 文章列表分页控件
        /// </summary>
        protected XPager PostPager { get; private set; }

        /// <summary>
        /// 文章列表
        /// </summary>
        protected List<Post> PostList { get; private set; }

        /// <summary>
        /// 图集缩略图列表
        /// </summary>
        protected Dictionary<int, List<Photo>> PhotoDic { get; private set; }
        #endregion
    }

    /// <summary>
    /// 专题管理页
    /// </summary>
    public class TopicManagerPage : UserCenterPageBase
    {
        private PostBo _postBo = CALVOVIA.Model.BoBase<PostBo>.New;


        #region 页面初始化
        /// <summary>
        /// 页面初始化
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            LoadPostList();
        }
        #endregion

        #region TruePageTitle 获取实际页面标题
        /// <summary>
        /// 获取实际页面标题
        /// </summary>
        protected override string TruePageTitle
        {
            get
            {
                return "页面管理";
            }
        }
        #endregion


        #region UCType 获取个人中心类型
        /// <summary>
        /// 获取个人中心类型
        /// </summary>
        protected override int UCType
        {
            get
            {
                // A fixed identifier returned to the user-center base class. The article and
                // gallery manager pages return 120 and 130 for the same override.
                return 140;
            }
        }
        #endregion



        #region 数据加载
        /// <summary>
        /// 加载文章列表
        /// </summary>
        private void LoadPostList()
        {
            // 获取文章状态
            this.Status = base.Helper.Get<PostStatus?>("PostStatus", HttpMethod.Get, null);
            // 获取分页参数
            var pager = new PagerInfo();
            // This PagerInfo goes into whichever GetPostList overload is chosen below, and its
            // RecordCount is read back afterwards for the count text.
            pager.PageIndex = PageIndex;
            pager.PageSize = PageSize;
            // 加载文章列表
            if (!Status.HasValue)
            {
                // With no PostStatus parameter, the type-only overload is used and no status
                // filter is passed.
                PostList = _postBo.GetPostList(PostType.Topic, pager);
            }
            else
            {
                // A status was supplied, so it is passed as an extra filter alongside the Topic
                // type.
                PostList = _postBo.GetPostList(Status.Value, PostType.Topic, pager);
            }

            // 初始化分页控件
            PostPager = new CALVOVIA.Model.XPager(pager);
            if (!Status.HasValue)
            {
                // The literal "{0}" is inserted as the page value, which leaves a composite-format
                // placeholder in the URL where the page number goes.
                this.PostPager.UrlFormat = PathHelper.ResolveParamUrl(this.MakeTopicManagerUrl(), "page", "{0}");
            }
            else
            {
                // The inner call adds PostStatus and the outer call adds page to that result, so
                // links to other pages keep the current status filter. Without the inner call,
                // paging would drop the filter.
                this.PostPager.UrlFormat = PathHelper.ResolveParamUrl(PathHelper.ResolveParamUrl(this.MakeTopicManagerUrl(), "PostStatus", Status.Value.ToString()), "page", "{0}");
            }
            // As elsewhere, .Value throws if RecordCount is still null after the query, so this
            // line depends on the query call above.
            PostPager.CountInfo = string.Format("共有{0}条数据", pager.RecordCount.Value);
            PostPager.NoDataInfo = "没有数据";
        }
        #endregion

        #region 视图
        /// <summary>
        /// 文章状态
        /// </summary>
        protected PostStatus? Status { get; private set; }

        /// <summary>
        /// 文章列表分页控件
        /// </summary>
        protected XPager PostPager { get; private set; }

        /// <summary>
        /// 文章列表
        /// </summary>
        protected List<Post> PostList { get; private set; }
        #endregion
    }

    /// <summary>
    /// 日期归档列表页
    /// </summary>
    public class ArchivePage : MainPageBase
    {
        private PostBo _postBo = CALVOVIA.Model.BoBase<PostBo>.New;
        private PhotoBo _photoBo = CALVOVIA.Model.BoBase<PhotoBo>.New;


        #region 加载
        /// <summary>
        /// 加载
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadPostList();
        }
        #endregion

        #region TruePageTitle 获取实际页面标题
        /// <summary>
        /// 获取实际页面标题
        /// </summary>
        protected override string TruePageTitle
        {
            get
            {
                // Plain concatenation of two integers, so the month is not zero-padded: a Month of
                // 3 renders as 3, not 03.
                return ArchiveYear + "年" + ArchiveMonth + "月";
            }
        }
        #endregion

        #region 数据加载
        /// <summary>
        /// 加载文章列表
        /// </summary>
        private void LoadPostList()
        {
            // 获取输入参数
            this.ArchiveYear = base.Helper.Get<int>("Year", HttpMethod.Get);
            // Year and Month are read as int with no default argument, unlike the keyword and
            // status parameters. Whatever happens when either one is missing or not numeric is
            // decided inside Helper.Get.
            this.ArchiveMonth = base.Helper.Get<int>("Month", HttpMethod.Get);
          
            // 获取分页参数
            var pager = new PagerInfo();
            pager.PageIndex = PageIndex;
            pager.PageSize = PageSize;
            // 加载文章列表
            PostList = _postBo.GetArchivePostList(PostStatus.Public, ArchiveYear, ArchiveMonth, pager);
          

            // 获取图集Id
            var gallerPostIds = new List<int>();
            // The gallery IDs are gathered the same way as on the search page, from the current
            // page of results only.
            PostList.ForEach(post =>
            {
                if (post.Type == PostType.Gallery)
                {
                    gallerPostIds.Add(post.PostId);
                }
            });
            // An empty result, or one with no galleries, skips the photo query and leaves an empty
            // dictionary for the view.
            if (gallerPostIds != null && gallerPostIds.Count > 0)
            {
                // 加载图集缩略图
                PhotoDic = _photoBo.GetPhotoList(gallerPostIds, 5);
            }
            else
            {
                PhotoDic = new Dictionary<int, List<Photo>>();
            }
            // 初始化分页控件
            PostPager = new CALVOVIA.Model.XPager(pager);
            PostPager.ID = "PostPager";
            // The pager URL format is built from the requested year and month, so each page link
            // stays tied to that month.
            PostPager.UrlFormat = MakePagerArchiveUrlFormat(ArchiveYear, ArchiveMonth); 
            // Must follow the archive query, because RecordCount is read with .Value and throws if
            // still unset.
            PostPager.CountInfo = string.Format("共有{0}条数据", pager.RecordCount.Value);
            PostPager.NoDataInfo = "没有数据";
        }
        #endregion

        #region 视图
        /// <summary>
        /// 存档年份
        /// </summary>
        protected int ArchiveYear { get; private set; }
        
        /// <summary>
        /// 存档月份
        /// </summary>
        protected int ArchiveMonth { get; private set; }

        /// <summary>
        /// 文章列表分页控件
        /// </summary>
        protected XPager PostPager { get; private set; }

        /// <summary>
        /// 文章列表
        /// </summary>
        protected List<Post> PostList { get; private set; }

        /// <summary>
        /// 图集缩略图列表
        /// </summary>
        protected Dictionary<int, List<Photo>> PhotoDic { get; private set; }
        #endregion
    }

    /// <summary>
    /// 文章存档页
    /// </summary>
    public class ArchiveListPage : MainPageBase
    {
        #region 页面初始化
        /// <summary>
        /// 页面初始化
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Only the base load runs here. This page sets no view data of its own, and its only
            // other member is the fixed title.
            base.OnLoad(e);
        }
        #endregion

        #region TruePageTitle 获取实际页面标题
        /// <summary>
        /// 获取实际页面标题
        /// </summary>
        protected override string TruePageTitle
        {
            get
            {
                return "存档";
            }
        }
        #endregion
    }

    /// <summary>
    /// 文章管理页
    /// </summary>
    public class ArticleManagerPage : UserCenterPageBase
    {
        private PostBo _postBo = CALVOVIA.Model.BoBase<PostBo>.New;

        #region 页面初始化
        /// <summary>
        /// 页面初始化
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            LoadPostList();
        }
        #endregion

        #region TruePageTitle 获取实际页面标题
        /// <summary>
        /// 获取实际页面标题
        /// </summary>
        protected override string TruePageTitle
        {
            get
            {
                return "文章管理";
            }
        }
        #endregion


        #region UCType 获取个人中心类型
        /// <summary>
        /// 获取个人中心类型
        /// </summary>
        protected override int UCType
        {
            get
            {
                // A fixed user-center identifier, distinct from the 130 and 140 used by the
                // gallery and topic manager pages.
                return 120;
            }
        }
        #endregion

        #region 数据加载
        /// <summary>
        /// 加载文章列表
        /// </summary>
        private void LoadPostList()
        {
            // 获取文章状态
            this.Status = base.Helper.Get<PostStatus?>("PostStatus", HttpMethod.Get, null);
            // 获取分页参数
            var pager = new PagerInfo();
            pager.PageIndex = PageIndex;
            pager.PageSize = PageSize;
            // 加载文章列表
            if (!Status.HasValue)
            {
                // The type-only overload is used, listing articles with no status filter.
                PostList = _postBo.GetPostList(PostType.Article, pager);
            }
            else
            {
                // The requested status narrows the article list through the overload that takes
                // both status and type.
                PostList = _postBo.GetPostList(Status.Value, PostType.Article, pager);
            }

            // 初始化分页控件
            PostPager = new CALVOVIA.Model.XPager(pager);
            if (!Status.HasValue)
            {
                this.PostPager.UrlFormat = PathHelper.ResolveParamUrl(this.MakeArticleManagerUrl(), "page", "{0}");
            }
            else
            {
                // The status is added before the page placeholder, so paging through a filtered
                // article list keeps the filter.
                this.PostPager.UrlFormat = PathHelper.ResolveParamUrl(PathHelper.ResolveParamUrl(this.MakeArticleManagerUrl(), "PostStatus", Status.Value.ToString()), "page", "{0}");
            }
            // Reads the total from the same PagerInfo that the article query received, so it must
            // come after that call.
            PostPager.CountInfo = string.Format("共有{0}条数据", pager.RecordCount.Value);
            PostPager.NoDataInfo = "没有数据";
        }
        #endregion

        #region 视图
        /// <summary>
        /// 文章状态
        /// </summary>
        protected PostStatus? Status { get; private set; }

        /// <summary>
        /// 文章列表分页控件
        /// </summary>
        protected XPager PostPager { get; private set; }

        /// <summary>
        /// 文章列表
        /// </summary>
        protected List<Post> PostList { get; private set; }
        #endregion
    }

    /// <summary>
    /// 图集管理页
    /// </summary>
    public class GalleryManagerPage : UserCenterPageBase
    {
        private PostBo _postBo = CALVOVIA.Model.BoBase<PostBo>.New;

        #region 页面初始化
        /// <summary>
        /// 页面初始化
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            LoadPostList();
        }
        #endregion

        #region TruePageTitle 获取实际页面标题
        /// <summary>
        /// 获取实际页面标题
        /// </summary>
        protected override string TruePageTitle
        {
            get
            {
                return "图集管理";
            }
        }
        #endregion

        #region UCType 获取个人中心类型
        /// <summary>
        /// 获取个人中心类型
        /// </summary>
        protected override int UCType
        {
            get
            {
                // A fixed user-center identifier for this page, returned to the base class.
                return 130;
            }
        }
        #endregion


        #region 数据加载
        /// <summary>
        /// 加载文章列表
        /// </summary>
        private void LoadPostList()
        {
            // 获取图集状态
            this.Status = base.Helper.Get<PostStatus?>("PostStatus", HttpMethod.Get, null);
            // 获取分页参数
            var pager = new PagerInfo();
            pager.PageIndex = PageIndex;
            pager.PageSize = PageSize;
            // 加载文章列表
            if (!Status.HasValue)
            {
                // No status in the query string, so galleries are listed through the type-only
                // overload.
                PostList = _postBo.GetPostList(PostType.Gallery, pager);
            }
            else
            {
                PostList = _postBo.GetPostList(Status.Value, PostType.Gallery, pager);
            }

            // 初始化分页控件
            PostPager = new CALVOVIA.Model.XPager(pager);
            if (!Status.HasValue)
            {
                this.PostPager.UrlFormat = PathHelper.ResolveParamUrl(this.MakeGalleryManagerUrl(), "page", "{0}");
            }
            else
            {
                // The nested calls first add the status, then the "{0}" page placeholder, so
                // gallery paging keeps the chosen status.
                this.PostPager.UrlFormat = PathHelper.ResolveParamUrl(PathHelper.ResolveParamUrl(this.MakeGalleryManagerUrl(), "PostStatus", Status.Value.ToString()), "page", "{0}");
            }
            // RecordCount is nullable; reading .Value here relies on the gallery query above
            // having set it.
            PostPager.CountInfo = string.Format("共有{0}条数据", pager.RecordCount.Value);
            PostPager.NoDataInfo = "没有数据";
        }
        #endregion

        #region 视图
        /// <summary>
        /// 图集状态
        /// </summary>
        protected PostStatus? Status { get; private set; }

        /// <summary>
        /// 文章列表分页控件
        /// </summary>
        protected XPager PostPager { get; private set; }

        /// <summary>
        /// 文章列表
        /// </summary>
        protected List<Post> PostList { get; private set; }
        #endregion
    }
}
