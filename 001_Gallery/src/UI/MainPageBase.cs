/*
 * Common base for the site's pages. During OnInit it resolves the logged-in manager and copies
 * cached site data (settings, navigation menus, archives, tags) into protected properties, so
 * derived pages can use them in their own OnLoad and their views. It also builds the page title
 * from a per-page TruePageTitle. It provides URL builders for each page and action endpoint, all
 * rooted at WebRoot and ending in Vars.URL_SUFFIX. Builders named UrlFormat keep a literal {0} for
 * a page number.
 */
using System;
using System.Collections.Generic;
using System.Web;

using CALVOVIA.Common;
using CALVOVIA.Model;
using CALVOVIA.MVC;
using CALVOVIA.Utilities;

using Gallery.BLL;
using Gallery.Common;
using Gallery.CL;
using Gallery.Entity;
using Gallery.Model;

namespace Gallery.UI {
    public class MainPageBase : MvcPage {

        private AdminBo _adminBo = BoBase<AdminBo>.New;

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            // Login runs before LoadData and before any derived OnLoad, so CurrentUser and IsLogin
            // are already set when AuthorizedPage checks them right after base.OnInit.
            LoginCurrentUser();
            LoadData();
        }

        #region PageTitle
        /// <summary>
        /// Each page overrides this; a null or empty value makes the title just the site meta
        /// title.
        /// </summary>
        protected virtual string TruePageTitle { get; set; }
        /// <summary>
        /// Needs SpaceSetting, which LoadData sets in OnInit. A page title T with MetaTitle M gives
        /// "T | M".
        /// </summary>
        protected string PageTitle {
            get {
                if (!string.IsNullOrEmpty(TruePageTitle)) {
                    return TruePageTitle + " | " + SpaceSetting.MetaTitle;
                }
                return SpaceSetting.MetaTitle;
            }
        }
        #endregion

        #region Login
        protected Manager CurrentUser { get; private set; }
        protected bool IsLogin { get; private set; }
        /// <summary>
        /// A null result from GetLoginAdmin is replaced by an empty Manager, so CurrentUser is
        /// never null afterwards. IsLogin is true only when that manager has a non-empty Account.
        /// </summary>
        protected void LoginCurrentUser() {
            CurrentUser = _adminBo.GetLoginAdmin(HttpContext.Current);
            if (CurrentUser == null) {
                CurrentUser = new Manager();
            }
            IsLogin = CurrentUser != null && !string.IsNullOrEmpty(CurrentUser.Account);
        }
        #endregion

        #region MakeURL
        /// <summary>
        /// Builds the avatar image path for a size; width 48 and height 48 give WebRoot +
        /// "static/profile/48_48.png", and no URL_SUFFIX is added.
        /// </summary>
        protected string MakeAvatarUrl(int width, int height) {
            return string.Format(
                "{0}static/profile/{1}_{2}.png",
                WebRoot,//0
                width,//1
                height//2
                );
        }
        /// <summary>
        /// The home URL is WebRoot itself, with no suffix.
        /// </summary>
        protected string MakeHomeUrl() {
            return WebRoot;
        }

        /// <summary>
        /// Formatting the result with 3 gives WebRoot + "p3" + URL_SUFFIX.
        /// </summary>
        protected string MakeHomePagerUrlFormat() {
            return WebRoot + "p{0}" + Vars.URL_SUFFIX;
        }

        /// <summary>
        /// AuthorizedPage redirects here.
        /// </summary>
        protected string MakeLoginUrl() {
            return WebRoot + "Login" + Vars.URL_SUFFIX;
        }

        protected string MakeArticleListUrl() {
            return WebRoot + "ArticleList" + Vars.URL_SUFFIX;
        }
        /// <summary>
        /// Paged form of the article list URL: page 2 becomes ArticleList-p2.
        /// </summary>
        protected string MakePagerArticleListUrlFormat() {
            return WebRoot + "ArticleList-p{0}" + Vars.URL_SUFFIX;
        }

        /// <summary>
        /// Unpaged gallery list link; the paged form below adds -p{0}.
        /// </summary>
        protected string MakeGalleryListUrl() {
            return WebRoot + "GalleryList" + Vars.URL_SUFFIX;
        }
        protected string MakePagerGalleryListUrlFormat() {
            return WebRoot + "GalleryList-p{0}" + Vars.URL_SUFFIX;
        }

        protected string MakeTagCloudUrl() {
            return WebRoot + "TagCloud" + Vars.URL_SUFFIX;
        }

        protected string MakeArchiveListUrl() {
            return WebRoot + "ArchiveList" + Vars.URL_SUFFIX;
        }

        /// <summary>
        /// The tag name passes through WebHelper.UrlEncode before it goes into the path; the paged
        /// variant below encodes it the same way, so both link forms match.
        /// </summary>
        protected string MakeTagUrl(string tagName) {
            return WebRoot + "Tag/" + WebHelper.UrlEncode(tagName) + Vars.URL_SUFFIX;
        }
        protected string MakePagerTagUrlFormat(string tagName) {
            return WebRoot + "Tag/" + WebHelper.UrlEncode(tagName) + "-p{0}" + Vars.URL_SUFFIX;
        }

        /// <summary>
        /// Year and month are joined as plain integers, so month 3 appears as "-3", not "-03".
        /// </summary>
        protected string MakeArchiveUrl(int year, int month) {
            return WebRoot + "Archive/" + year + "-" + month + Vars.URL_SUFFIX;
        }
        protected string MakePagerArchiveUrlFormat(int year, int month) {
            return WebRoot + "Archive/" + year + "-" + month + "-p{0}" + Vars.URL_SUFFIX;
        }

        protected string MakeSearchUrl() {
            return WebRoot + "Search" + Vars.URL_SUFFIX;
        }
        /// <summary>
        /// Search results use the Folder/ path segment followed by the encoded keywords.
        /// </summary>
        protected string MakeSearchResultUrl(string keywords) {
            return WebRoot + "Folder/" + WebHelper.UrlEncode(keywords) + Vars.URL_SUFFIX;
        }
        protected string MakePagerSearchResultUrlFormat(string keywords) {
            return WebRoot + "Folder/" + WebHelper.UrlEncode(keywords) + "-p{0}" + Vars.URL_SUFFIX;
        }

        protected string MakeAccountUrl() {
            return WebRoot + "UserCenter/Account" + Vars.URL_SUFFIX;
        }

        protected string MakeSpaceSettingUrl() {
            return WebRoot + "UserCenter/SpaceSetting" + Vars.URL_SUFFIX;
        }

        protected string MakePluginSettingUrl() {
            return WebRoot + "UserCenter/PluginSetting" + Vars.URL_SUFFIX;
        }

        protected string MakeNavigationManagerUrl() {
            return WebRoot + "UserCenter/NavigationManager" + Vars.URL_SUFFIX;
        }

        protected string MakeChangeAvatarUrl() {
            return WebRoot + "UserCenter/ChangeAvatar" + Vars.URL_SUFFIX;
        }

        /// <summary>
        /// PostType is formatted by its enum name, so this gives WebRoot +
        /// "UserCenter/ArticleEditor" + URL_SUFFIX. The edit form adds "-" and the post id, for
        /// example ArticleEditor-12.
        /// </summary>
        protected string MakeAddArticleUrl() {
            return string.Format("{0}UserCenter/{1}Editor{2}", WebRoot, PostType.Article, Vars.URL_SUFFIX);
        }
        protected string MakeEditArticleUrl(int postId) {
            return string.Format("{0}UserCenter/{1}Editor-{2}{3}", WebRoot, PostType.Article, postId, Vars.URL_SUFFIX);
        }

        protected string MakeAddGalleryUrl() {
            return string.Format("{0}UserCenter/{1}Editor{2}", WebRoot, PostType.Gallery, Vars.URL_SUFFIX);
        }
        protected string MakeEditGalleryUrl(int postId) {
            return string.Format("{0}UserCenter/{1}Editor-{2}{3}", WebRoot, PostType.Gallery, postId, Vars.URL_SUFFIX);
        }

        /// <summary>
        /// Topic editor links follow the same pattern with the Topic enum name.
        /// </summary>
        protected string MakeAddTopicUrl() {
            return string.Format("{0}UserCenter/{1}Editor{2}", WebRoot, PostType.Topic, Vars.URL_SUFFIX);
        }
        protected string MakeEditTopicUrl(int postId) {
            return string.Format("{0}UserCenter/{1}Editor-{2}{3}", WebRoot, PostType.Topic, postId, Vars.URL_SUFFIX);
        }

        /// <summary>
        /// Management list pages, one for each post type.
        /// </summary>
        protected string MakeArticleManagerUrl() {
            return WebRoot + "UserCenter/ArticleManager" + Vars.URL_SUFFIX;
        }
        protected string MakeGalleryManagerUrl() {
            return WebRoot + "UserCenter/GalleryManager" + Vars.URL_SUFFIX;
        }
        protected string MakeTopicManagerUrl() {
            return WebRoot + "UserCenter/TopicManager" + Vars.URL_SUFFIX;
        }

        /// <summary>
        /// Detail URLs put the post id after a type prefix, so id 12 gives Article-12; topics use
        /// the Page- prefix.
        /// </summary>
        protected string MakeArticleDetailUrl(int postId) {
            return WebRoot
                + "Article-"
                + postId
                + Vars.URL_SUFFIX;
        }
        protected string MakeGalleryDetailUrl(int postId) {
            return WebRoot
                + "Gallery-"
                + postId
                + Vars.URL_SUFFIX;
        }
        protected string MakeTopicDetailUrl(int postId) {
            return WebRoot
                + "Page-"
                + postId
                + Vars.URL_SUFFIX;
        }

        /// <summary>
        /// Page-break links add "-{0}" after the id, so break 2 of post 12 formats to Article-12-2.
        /// PostDetailPage chooses among these three by post type.
        /// </summary>
        protected string MakeArticlePageBreakUrlFormat(int postId) {
            return WebRoot
                + "Article-"
                + postId
                + "-{0}"
                + Vars.URL_SUFFIX;
        }
        protected string MakeGalleryPageBreakUrlFormat(int postId) {
            return WebRoot
                + "Gallery-"
                + postId
                + "-{0}"
                + Vars.URL_SUFFIX;
        }
        protected string MakeTopicPageBreakUrlFormat(int postId) {
            return WebRoot
                + "Page-"
                + postId
                + "-{0}"
                + Vars.URL_SUFFIX;
        }

        #region QueryLoginUrl
        /// <summary>
        /// Action endpoints; each returns a fixed path and carries no query values.
        /// </summary>
        protected string MakeQueryLoginUrl() {
            return WebRoot + "LoginAction" + Vars.URL_SUFFIX;
        }
        protected string MakeQueryLogOutUrl() {
            return WebRoot + "LogoutAction" + Vars.URL_SUFFIX;
        }
        protected string MakeQueryPostListUrl() {
            return WebRoot + "Post/GetPagePostList" + Vars.URL_SUFFIX;
        }
        protected string MakeQueryPostContentUrl() {
            return WebRoot + "Post/GetPostPageContent" + Vars.URL_SUFFIX;
        }
        protected string MakeQuerySaveAccountUrl() {
            return WebRoot + "UserCenter/SaveAccountAction" + Vars.URL_SUFFIX;
        }
        protected string MakeQuerySaveSettingUrl() {
            return WebRoot + "UserCenter/SaveSettingAction" + Vars.URL_SUFFIX;
        }
        protected string MakeQueryUploadAvatarUrl() {
            return WebRoot + "UserCenter/UploadAvatarAction" + Vars.URL_SUFFIX;
        }

        protected string MakeQueryUploadImageUrl() {
            return WebRoot + "UserCenter/UploadImageAction" + Vars.URL_SUFFIX;
        }
        protected string MakeQueryUploadAttachUrl() {
            return WebRoot + "UserCenter/UploadAttachAction" + Vars.URL_SUFFIX;
        }

        public string MakeQueryRenameAttachUrl() {
            return WebRoot + "UserCenter/RenameAttachAction" + Vars.URL_SUFFIX;
        }

        protected string MakeQueryDeleteAttachUrl() {
            return WebRoot + "UserCenter/DeleteAttachAction" + Vars.URL_SUFFIX;
        }
        protected string MakeQueryDeleteImageUrl() {
            return WebRoot + "UserCenter/DeleteImageAction" + Vars.URL_SUFFIX;
        }

        protected string MakeQueryDeletePostUrl() {
            return WebRoot + "Post/DeletePostAction" + Vars.URL_SUFFIX;
        }

        protected string MakeQuerySavePostUrl() {
            return WebRoot + "Post/SavePostAction" + Vars.URL_SUFFIX;
        }
        protected string MakeQuerySaveNavMenuUrl() {
            return WebRoot + "UserCenter/SaveNavMenuAction" + Vars.URL_SUFFIX;
        }
        protected string MakeQueryDeleteNavMenuUrl() {
            return WebRoot + "UserCenter/DeleteNavMenuAction" + Vars.URL_SUFFIX;
        }
        #endregion
        #endregion

        #region SiteSetting
        /// <summary>
        /// LoadData fills these from SettingCM on every request; each property holds the object the
        /// cache returns.
        /// </summary>
        protected Manager SiteMaster { get; private set; }
        protected SpaceSetting SpaceSetting { get; private set; }
        protected PluginSetting PluginSetting { get; private set; }
        protected ProfileSetting ProfileSetting { get; private set; }

        protected List<Tag> AllTagList { get; private set; }

        /// <summary>
        /// Menus grouped by position; the three lists below stay null when the dictionary has no
        /// entry for their position.
        /// </summary>
        protected Dictionary<NavMenuPosition, List<NavMenu>> AllNavMenuDic { get; private set; }
        protected List<NavMenu> MainNavMenuList { get; private set; }
        protected List<NavMenu> TopToolNavMenuList { get; private set; }
        protected List<NavMenu> FootToolNavMenuList { get; private set; }
        #endregion

        #region Archives
        public List<Archive> AllArchives { get; private set; }
        public Dictionary<string, int> YearMonthArchives { get; private set; }
        #endregion

        #region PostType Name Dictionary
        protected Dictionary<PostType, string> PostTypeNameDic { get; private set; }
        /// <summary>
        /// Walks every PostType value but names only Article, Gallery and Topic. Any other value
        /// gets no entry, so indexing the dictionary with it throws KeyNotFoundException, as
        /// PostEditorPage's title does.
        /// </summary>
        private void LoadPostTypeNameDic() {
            PostTypeNameDic = new Dictionary<PostType, string>();
            foreach(PostType postType in Enum.GetValues(typeof(PostType))) {
                switch (postType) {
                    case PostType.Article:
                        PostTypeNameDic.Add(postType, "文章");
                        break;
                    case PostType.Gallery:
                        PostTypeNameDic.Add(postType, "图集");
                        break;
                    case PostType.Topic:
                        PostTypeNameDic.Add(postType, "页面");
                        break;
                }
            }
        }
        #endregion

        #region Load Datas
        /// <summary>
        /// Takes the shared tag list from TagCM as it is.
        /// </summary>
        private void LoadAllTags() {
            AllTagList = TagCM.AllTagList;
        }
        /// <summary>
        /// Copies cached settings, menus, archives and tags into this page's properties; OnInit
        /// calls it once per request, after LoginCurrentUser.
        /// </summary>
        private void LoadData() {
            SiteMaster = SettingCM.AdminSetting;
            SpaceSetting = SettingCM.SpaceSetting;
            PluginSetting = SettingCM.PluginSetting;
            ProfileSetting = SettingCM.ProfileSetting;

            AllNavMenuDic = NavigationCM.AllNavMenuDic;
            // Each position is read only when present, so a missing position leaves its list null
            // instead of throwing.
            if (AllNavMenuDic.ContainsKey(NavMenuPosition.Main)) {
                MainNavMenuList = AllNavMenuDic[NavMenuPosition.Main];
            }
            if (AllNavMenuDic.ContainsKey(NavMenuPosition.TopTool)) {
                TopToolNavMenuList = AllNavMenuDic[NavMenuPosition.TopTool];
            }
            if (AllNavMenuDic.ContainsKey(NavMenuPosition.FootTool)) {
                FootToolNavMenuList = AllNavMenuDic[NavMenuPosition.FootTool];
            }

            // The archive list and the year-month dictionary both come straight from PostCM.
            AllArchives = PostCM.AllArchives;
            YearMonthArchives = PostCM.YearMonthArchives;

            LoadPostTypeNameDic();

            LoadAllTags();
        }
        #endregion

    }
}
