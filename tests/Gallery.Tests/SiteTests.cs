/*
 * Tests each job of the site over HTTP against one SiteFixture shared by every test in the class.
 * The site and its database persist across the tests, so data and settings saved in one test
 * remain for the others, and each test searches pages for its own titles, dates and tags. Owner is
 * the signed-in client, and NewClient gives a fresh visitor with no cookies. Checks are substring
 * matches on HTML, or reads of JSON fields, where a Result of 0 marks a successful action.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using static Gallery.Tests.SiteFixture;

namespace Gallery.Tests
{
    /// <summary>
    /// Each job of the site, through HTTP as a visitor or the owner reaches it.
    /// </summary>
    public class SiteTests : IClassFixture<SiteFixture>
    {
        /// <summary>
        /// xUnit creates the fixture once for the class and passes the same instance to every test.
        /// </summary>
        private readonly SiteFixture _site;

        public SiteTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Encodes a blank bitmap of the given size as PNG bytes, so uploads carry a real image
        /// that thumbnails can be made from.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            using (var stream = new MemoryStream())
            using (var bitmap = new Bitmap(width, height))
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// PostId "0" asks the save action to create a new post. time is sent as PublicTime in
        /// "yyyy-MM-dd HH:mm:ss" form, and later dates are treated as newer in lists.
        /// </summary>
        private int SaveArticle(string title, string time, string status = "Public", string tags = "", string type = "Article", string content = "text")
        {
            return _site.SavePost("PostId", "0", "Type", type, "Title", title, "Content", content, "Tags", tags, "Status", status, "PublicTime", time);
        }

        [Fact]
        public void HomeAndArticleListShowPublicPostsNewestFirstInPages()
        {
            // Saves 11 public posts dated 1 to 11 January 2090, so "Paged 10" is newest. The tests
            // expect 10 posts per page, which leaves "Paged 0" on page 2. The draft is dated later
            // still, but must not appear to visitors.
            for (int i = 0; i < 11; i++)
                SaveArticle("Paged " + i, "2090-01-" + (i + 1).ToString("00") + " 10:00:00");
            SaveArticle("Paged draft", "2091-01-01 10:00:00", "Draft");
            var visitor = _site.NewClient();

            var home = Get(visitor, "");
            Assert.Contains("Paged 10", home);
            // The trailing "<" makes the match end where the title's text ends.
            Assert.DoesNotContain("Paged 0<", home);
            Assert.DoesNotContain("Paged draft", home);
            // Newest first: "Paged 10" (11 January) comes before "Paged 9" (10 January).
            Assert.True(home.IndexOf("Paged 10") < home.IndexOf("Paged 9"));
            // "p2.aspx" is the home list's second page, and "ArticleList-p2.aspx" below is the
            // same for the article list.
            Assert.Contains("Paged 0<", Get(visitor, "p2.aspx"));
            Assert.Contains("Paged 10", Get(visitor, "Default.aspx"));
            Assert.Contains("Paged 10", Get(visitor, "ArticleList.aspx"));
            Assert.Contains("Paged 0<", Get(visitor, "ArticleList-p2.aspx"));

            // The JSON list takes the page number and ps (page size) from the query string, and
            // PageIndex echoes the requested page.
            var json = Get(visitor, "Post/GetPagePostList.aspx?page=2&ps=10");
            Assert.Contains("\"Title\":\"Paged 0\"", json);
            Assert.Contains("\"PageIndex\":2", json);
        }

        [Fact]
        public void GalleriesShowTheirPhotosAndPhotosCanBeDeleted()
        {
            // The photo is uploaded with PostId 0, before any gallery exists. The test then
            // expects it on the gallery saved next.
            var upload = Upload(_site.Owner, "UserCenter/UploadImageAction.aspx", "PhotoFile", "sea.png", Png(400, 300), "PostId", "0", "PhotoType", "Gallery");
            Assert.Equal(0, (int)upload["Result"]);
            var id = SaveArticle("Sea gallery", "2080-01-01 10:00:00", type: "Gallery");
            var visitor = _site.NewClient();

            // Takes the 100x100 thumbnail path from the gallery list's img src. The capture leaves
            // out the leading slash, so the path resolves against BaseUrl.
            var thumb = Regex.Match(Get(visitor, "GalleryList.aspx"), "src=\"/(static/photo/[^\"]*_100x100.png)\"").Groups[1].Value;
            Assert.NotEmpty(thumb);
            var response = visitor.GetAsync(thumb).Result;
            Assert.Equal("image/png", response.Content.Headers.ContentType.MediaType);
            Assert.Contains("_200x200.png", Get(visitor, "Gallery-" + id + ".aspx"));
            Assert.Contains(thumb, Get(_site.Owner, "UserCenter/GalleryEditor-" + id + ".aspx"));

            var photoId = (string)upload["Data"]["PhotoId"];
            // After deletion, the thumbnail file returns 404 and the gallery page shows no 200x200
            // image.
            Assert.Equal(0, (int)Post(_site.Owner, "UserCenter/DeleteImageAction.aspx", "PhotoId", photoId)["Result"]);
            Assert.Equal(HttpStatusCode.NotFound, visitor.GetAsync(thumb).Result.StatusCode);
            Assert.DoesNotContain("_200x200.png", Get(visitor, "Gallery-" + id + ".aspx"));
        }

        [Fact]
        public void PostDetailShowsItsPageBreaksAndHidesDraftsFromVisitors()
        {
            // PageBreaks "11" is a character offset: "first part " is 11 characters, so page 1
            // holds "first part" and page 2 holds "second part". RecordCount below reports those 2
            // pages.
            var id = _site.SavePost("PostId", "0", "Type", "Article", "Title", "Broken", "Content", "first part second part", "PageBreaks", "11", "Status", "Public");
            var visitor = _site.NewClient();

            var first = Get(visitor, "Article-" + id + ".aspx");
            Assert.Contains("first part", first);
            Assert.DoesNotContain("second part", first);
            // The second page's link has the Article-{PostId}-{pb}.aspx form.
            Assert.Contains("href=\"/Article-" + id + "-2.aspx\"", first);
            Assert.Contains("second part", Get(visitor, "Article-" + id + "-2.aspx"));
            // PostId and pb travel in the query string even though the request is a POST.
            var json = Post(visitor, "Post/GetPostPageContent.aspx?PostId=" + id + "&pb=2");
            Assert.Equal("second part", (string)json["Data"]["Data"]);
            Assert.Equal(2, (int)json["Data"]["RecordCount"]);

            // A Topic post is shown at "Page-{id}.aspx". As a draft it shows for Owner but not for
            // a visitor, and the AJAX content call returns null Data to the visitor.
            var draft = SaveArticle("Hidden topic", "2020-01-01 10:00:00", "Draft", type: "Topic");
            Assert.DoesNotContain("Hidden topic", Get(visitor, "Page-" + draft + ".aspx"));
            Assert.Contains("Hidden topic", Get(_site.Owner, "Page-" + draft + ".aspx"));
            Assert.True(Post(visitor, "Post/GetPostPageContent.aspx?PostId=" + draft)["Data"].Type == Newtonsoft.Json.Linq.JTokenType.Null);

            // Settings type "1" carries the comment plugin code. A post saved with EnableComment
            // "false" must not show it, while the earlier post does.
            Post(_site.Owner, "UserCenter/SaveSettingAction.aspx", "Type", "1", "PostCommentPluginCode", "<i>comments here</i>");
            var closed = _site.SavePost("PostId", "0", "Type", "Article", "Title", "Closed", "Status", "Public", "EnableComment", "false");
            Assert.DoesNotContain("<i>comments here</i>", Get(visitor, "Article-" + closed + ".aspx"));
            Assert.Contains("<i>comments here</i>", Get(visitor, "Article-" + id + ".aspx"));
        }

        [Fact]
        public void TagsArchivesAndSearchFindPublicPosts()
        {
            // Tags are comma-separated. The date 7 April 2085 files the post under archive
            // "2085-4", with no leading zero on the month.
            SaveArticle("Kiwi fruit", "2085-04-07 10:00:00", tags: "kiwi,green");
            var visitor = _site.NewClient();

            Assert.Contains("Kiwi fruit", Get(visitor, "Tag/kiwi.aspx"));
            // One matching post fills only page 1, so the tag's page 2 is empty of it.
            Assert.DoesNotContain("Kiwi fruit", Get(visitor, "Tag/kiwi-p2.aspx"));
            Assert.Contains(">kiwi</a> (1)", Get(visitor, "TagCloud.aspx"));
            Assert.Contains("Kiwi fruit", Get(visitor, "Archive/2085-4.aspx"));
            Assert.Contains(">2085-4</a> (1)", Get(visitor, "ArchiveList.aspx"));
            Assert.Contains("href=\"/Archive/2085-4.aspx\"", Get(visitor, ""));
            // Searching for "green", one of the post's tags, is expected to find the post.
            Assert.Contains("Kiwi fruit", Get(visitor, "Search.aspx?kw=green"));
            Assert.Contains("Kiwi fruit", Get(visitor, "Folder/fruit.aspx"));
            Assert.DoesNotContain("Kiwi fruit", Get(visitor, "Folder/fruit-p2.aspx"));
        }

        [Fact]
        public void LoginGuardsTheUserCenterAndLogoutEndsIt()
        {
            // A new client with no login. Redirects are not followed, so the Location header shows
            // that the user center sends it to /Login.aspx.
            var client = _site.NewClient();
            Assert.Equal("/Login.aspx", client.GetAsync("UserCenter/Account.aspx").Result.Headers.Location.OriginalString);
            // The exact message texts from the actions are compared, both for a wrong password and
            // for an action called without a login.
            Assert.Equal("密码错误", (string)Post(client, "LoginAction.aspx", "AccountName", "admin", "Password", "nope")["Message"]);
            Assert.Equal("未登陆", (string)Post(client, "UserCenter/SaveAccountAction.aspx", "ShowName", "x")["Message"]);

            // This client signs in with its own session, apart from Owner's, and logout below ends
            // only this session.
            Assert.Equal(0, (int)Post(client, "LoginAction.aspx", "AccountName", "admin", "Password", "admin")["Result"]);
            Assert.Equal(HttpStatusCode.OK, client.GetAsync("UserCenter/Account.aspx").Result.StatusCode);
            Post(client, "LogoutAction.aspx");
            // After logout the same page answers with a redirect again instead of 200.
            Assert.Equal(HttpStatusCode.Redirect, client.GetAsync("UserCenter/Account.aspx").Result.StatusCode);
        }

        [Fact]
        public void OwnerSavesAccountAndSettingsAndTheSiteShowsThemAtOnce()
        {
            // The account and settings saved here stay in the shared site for the remaining tests.
            Assert.Equal(0, (int)Post(_site.Owner, "UserCenter/SaveAccountAction.aspx", "Account", "admin", "Password", "", "ShowName", "Keeper")["Result"]);
            Assert.Contains("value=\"Keeper\"", Get(_site.Owner, "UserCenter/Account.aspx"));

            Post(_site.Owner, "UserCenter/SaveSettingAction.aspx", "Type", "0", "SpaceName", "Blue Space", "MetaTitle", "Blue");
            // A fresh visitor sees the new space name on the next request.
            Assert.Contains("Blue Space", Get(_site.NewClient(), "TagCloud.aspx"));
            Post(_site.Owner, "UserCenter/SaveSettingAction.aspx", "Type", "1", "CounterCode", "<b>count</b>", "PostListPluginCode", "<b>list</b>", "PostDetailPluginCode", "<b>detail</b>");
            // The settings page shows the plugin code HTML-encoded inside the form, while the
            // public pages below output it raw.
            Assert.Contains("&lt;b&gt;count&lt;/b&gt;", Get(_site.Owner, "UserCenter/PluginSetting.aspx"));
            // Settings type "2" saves a Title field, and the home page below is expected to show
            // it.
            Post(_site.Owner, "UserCenter/SaveSettingAction.aspx", "Type", "2", "Title", "About us");
            Assert.Contains("value=\"About us\"", Get(_site.Owner, "UserCenter/SpaceSetting.aspx"));

            var home = Get(_site.NewClient(), "");
            Assert.Contains("<b>count</b>", home);
            Assert.Contains("<b>list</b>", home);
            Assert.Contains("About us", home);
            // Saves a new post and opens its detail page in one line. The counter code appears
            // there as well as the detail plugin code.
            var post = Get(_site.NewClient(), "Article-" + SaveArticle("Counted", "2050-01-01 10:00:00") + ".aspx");
            Assert.Contains("<b>count</b>", post);
            Assert.Contains("<b>detail</b>", post);
        }

        [Fact]
        public void NavigationMenusAreCheckedSavedEditedAndDeleted()
        {
            // The same action creates a menu when MenuId is "0" and edits the menu whose id it is
            // given.
            const string save = "UserCenter/SaveNavMenuAction.aspx";
            // Validation runs before saving: an empty name is rejected first, then an empty link,
            // each with its own message.
            Assert.Equal("名称不能为空", (string)Post(_site.Owner, save, "MenuId", "0", "Name", "", "Link", "/")["Message"]);
            Assert.Equal("链接不能为空", (string)Post(_site.Owner, save, "MenuId", "0", "Name", "Menu", "Link", "")["Message"]);

            // Custom navigation is switched on first; the home page is expected to show the saved
            // menu afterwards.
            Post(_site.Owner, "UserCenter/SaveSettingAction.aspx", "Type", "0", "SpaceName", "Menus", "CustomizeNavigation", "true");
            // The new menu's id is read from Data.MenuId and reused for the edit and the delete.
            var id = (string)Post(_site.Owner, save, "MenuId", "0", "Name", "Photo menu", "Link", "/GalleryList.aspx", "Position", "Main")["Data"]["MenuId"];
            Assert.Contains(">Photo menu</a>", Get(_site.NewClient(), ""));
            // The edit renames the menu and moves it from Main to FootTool, and the new name is
            // then checked on another page.
            Post(_site.Owner, save, "MenuId", id, "Name", "Picture menu", "Link", "/GalleryList.aspx", "Position", "FootTool");
            Assert.Contains(">Picture menu</a>", Get(_site.NewClient(), "TagCloud.aspx"));
            Assert.Contains("value=\"Picture menu\"", Get(_site.Owner, "UserCenter/NavigationManager.aspx"));

            Post(_site.Owner, "UserCenter/DeleteNavMenuAction.aspx", "MenuId", id);
            Assert.DoesNotContain("Picture menu", Get(_site.NewClient(), ""));
        }

        [Fact]
        public void AvatarAndSiteIconUploadsAreServed()
        {
            // Type "0" is the avatar. It is served at fixed sizes under static/profile, and the
            // 48x48 file is decoded to check its size.
            Assert.Equal(0, (int)Upload(_site.Owner, "UserCenter/UploadAvatarAction.aspx", "ImageFile", "me.png", Png(200, 200), "Type", "0")["Result"]);
            using (var avatar = Image.FromStream(_site.NewClient().GetAsync("static/profile/48_48.png").Result.Content.ReadAsStreamAsync().Result))
                Assert.Equal(new Size(48, 48), avatar.Size);
            Assert.Contains("/static/profile/120_120.png", Get(_site.Owner, "UserCenter/ChangeAvatar.aspx"));

            var icon = Png(16, 16);
            // Type "2" is the site icon. favicon.ico must return exactly the uploaded bytes.
            Upload(_site.Owner, "UserCenter/UploadAvatarAction.aspx", "ImageFile", "icon.png", icon, "Type", "2");
            Assert.Equal(icon, _site.NewClient().GetAsync("favicon.ico").Result.Content.ReadAsByteArrayAsync().Result);
        }

        [Fact]
        public void EditorSavesEditsAndDeletesPostsWithTheirTagsAndAttachments()
        {
            Assert.Contains("<title>发布文章", Get(_site.Owner, "UserCenter/ArticleEditor.aspx"));
            var id = SaveArticle("Edited post", "2070-02-03 10:00:00", tags: "plum,pear");
            var visitor = _site.NewClient();
            Assert.Contains(">plum</a> (1)", Get(visitor, "TagCloud.aspx"));
            Assert.Contains("href=\"/Archive/2070-2.aspx\"", Get(visitor, ""));

            var editor = Get(_site.Owner, "UserCenter/ArticleEditor-" + id + ".aspx");
            Assert.Contains("<title>编辑文章", editor);
            Assert.Contains("value=\"plum,pear\"", editor);
            // Saving the same id with only "plum" leaves "pear" in the tag cloud with a count of
            // 0.
            _site.SavePost("PostId", id.ToString(), "Type", "Article", "Title", "Edited post", "Content", "new", "Tags", "plum", "Status", "Public", "PublicTime", "2070-02-03 10:00:00");
            Assert.Contains(">pear</a> (0)", Get(visitor, "TagCloud.aspx"));

            // The attachment bytes 65 and 66 are ASCII "AB". WebPath has its leading slash trimmed
            // so it resolves against BaseUrl.
            var attach = Upload(_site.Owner, "UserCenter/UploadAttachAction.aspx", "AttachFile", "notes.txt", new byte[] { 65, 66 }, "PostId", id.ToString(), "AttachType", "Article");
            var attachId = (string)attach["Data"]["AttachId"];
            Assert.Equal("AB", Get(visitor, ((string)attach["Data"]["WebPath"]).TrimStart('/')));
            // The rename gives only the base name, and the file keeps its extension, showing as
            // "minutes.txt".
            Post(_site.Owner, "UserCenter/RenameAttachAction.aspx", "AttachId", attachId, "Name", "minutes");
            Assert.Contains("minutes.txt", Get(_site.Owner, "UserCenter/ArticleEditor-" + id + ".aspx"));
            Post(_site.Owner, "UserCenter/DeleteAttachAction.aspx", "AttachId", attachId);
            Assert.DoesNotContain("minutes.txt", Get(_site.Owner, "UserCenter/ArticleEditor-" + id + ".aspx"));

            // Once the post is deleted, its page shows the not-found text, and the 2070-2 archive
            // link leaves the home page because that month's only post is gone.
            Assert.Equal(0, (int)Post(_site.Owner, "Post/DeletePostAction.aspx", "PostId", id.ToString())["Result"]);
            Assert.Contains("The post does not exist", Get(visitor, "Article-" + id + ".aspx"));
            Assert.DoesNotContain("2070-2", Get(visitor, ""));
        }

        [Fact]
        public void ManagersListPostsByStatusWithPaging()
        {
            // Three posts of different status and type, so each manager page can be checked for
            // filtering by PostStatus and by post type.
            SaveArticle("Managed draft", "2060-01-01 10:00:00", "Draft");
            SaveArticle("Managed gallery", "2060-01-01 10:00:00", type: "Gallery");
            SaveArticle("Managed page", "2060-01-01 10:00:00", type: "Topic");

            var drafts = Get(_site.Owner, "UserCenter/ArticleManager.aspx?PostStatus=Draft");
            Assert.Contains("Managed draft", drafts);
            // "Paged 1" is a public article that another test may have saved, and it must not
            // appear in the draft list.
            Assert.DoesNotContain("Paged 1<", drafts);
            Assert.Contains("Managed gallery", Get(_site.Owner, "UserCenter/GalleryManager.aspx"));
            Assert.Contains("Managed page", Get(_site.Owner, "UserCenter/TopicManager.aspx?PostStatus=Public"));
            // The draft sorts onto page 1, so page 2 of the draft list must not repeat it.
            Assert.DoesNotContain("Managed draft", Get(_site.Owner, "UserCenter/ArticleManager.aspx?PostStatus=Draft&page=2"));
        }

        [Fact]
        public void ErrorsGiveThe404And500PagesOrJson()
        {
            var visitor = _site.NewClient();
            // A path no route matches gives the 404 page, while a static file under Content is
            // still served.
            var missing = visitor.GetAsync("no/such/page.aspx").Result;
            Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
            Assert.Contains("This page can not be found", missing.Content.ReadAsStringAsync().Result);
            Assert.Equal(HttpStatusCode.OK, visitor.GetAsync("Content/images/error_bg.png").Result.StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, visitor.GetAsync("NoSuchView.aspx").Result.StatusCode);

            // Month 13 makes the archive page fail with a 500 error page carrying an error id. The
            // same id must appear in a log file under the copied web root. The length check stops
            // an empty match from passing, since every text contains "".
            var failed = visitor.GetAsync("Archive/2024-13.aspx").Result;
            Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
            var errorId = Regex.Match(failed.Content.ReadAsStringAsync().Result, "Error ID: <code class=\"red\">(\\w+)<").Groups[1].Value;
            var logs = Directory.GetFiles(Path.Combine(_site.WebRoot, "App_Data", "Logs"));
            Assert.Contains(logs, log => File.ReadAllText(log).Contains(errorId) && errorId.Length > 0);

            // With "__AJAX=true" the same failure comes back as JSON whose StatusCode is 500.
            var json = Newtonsoft.Json.Linq.JObject.Parse(Get(visitor, "Archive/2024-13.aspx?__AJAX=true"));
            Assert.Equal(500, (int)json["StatusCode"]);
        }
    }
}
