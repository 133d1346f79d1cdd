/*
 * Exercises the gallery's business objects on a scratch database: login and its cookie, navigation
 * menu validation, post saving with tags and archives, photo upload with thumbnails, and the space
 * avatar. xUnit builds a new instance for each test, so every test starts after TestDb.Use with a
 * fake HttpContext.Current whose response writes nowhere. Dispose clears that context. Error
 * branches are checked by comparing the first message in XContext's InfoPot with the expected
 * error's text.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using CALVOVIA.Context;
using CALVOVIA.Model;
using Gallery.BLL;
using Gallery.CL;
using Gallery.Entity;
using Gallery.Model;
using Xunit;

namespace Gallery.Tests
{
    /// <summary>
    /// The business objects' branches and messages, on the scratch database.
    /// </summary>
    public class BusinessTests : IDisposable
    {
        public BusinessTests()
        {
            TestDb.Use();
            // The business objects are called with a current context installed, so one is set here
            // before any test body runs.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
        }

        public void Dispose()
        {
            HttpContext.Current = null;
        }

        /// <summary>
        /// Returns null when no message was recorded, so a missing error makes the assertion fail
        /// instead of throwing.
        /// </summary>
        private static string FirstInfo()
        {
            return XContext.Current.InfoPot.HasInfo ? XContext.Current.InfoPot.GetFirst().Text : null;
        }

        /// <summary>
        /// Simulates the browser's next request: the auth cookie set on the login response is
        /// copied into the request of a new context.
        /// </summary>
        private static HttpContext LoginContext(HttpContext from)
        {
            var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            var cookie = from.Response.Cookies[Gallery.Common.Vars.AUTH_ADMIN_COOKIE_KEY];
            context.Request.Cookies.Add(new HttpCookie(cookie.Name, cookie.Value));
            return context;
        }

        /// <summary>
        /// Builds a blank PNG of the given size in memory, rewound so the upload code reads it from
        /// the start.
        /// </summary>
        private static MemoryStream Png(int width, int height)
        {
            var stream = new MemoryStream();
            using (var bitmap = new Bitmap(width, height))
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void LoginChecksAccountAndPasswordAndTheCookieCarriesTheLogin()
        {
            Assert.False(AdminBo.New.Login("nobody", "admin", HttpContext.Current));
            Assert.Equal(new NotExistsAccountError().Text, FirstInfo());

            // A new current context is installed before the next failing call, so FirstInfo reads
            // a context that saw only that call.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            Assert.False(AdminBo.New.Login("admin", "wrong", HttpContext.Current));
            Assert.Equal(new IncorrectPasswordError().Text, FirstInfo());

            // Cookies are made with no current context: with one, Mono's HttpCookie reads the
            // configuration of a hosted application.
            HttpContext.Current = null;
            var login = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            Assert.True(AdminBo.New.Login("admin", "admin", login));
            // The cookie sits on the login response, so only the copied request in LoginContext
            // authenticates; the login context's own request has no cookie and yields null.
            Assert.Equal("admin", AdminBo.New.GetLoginAdmin(LoginContext(login)).Account);
            Assert.Null(AdminBo.New.GetLoginAdmin(login));

            var forged = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            // A cookie holding only the bare account name is rejected, so the cookie value the
            // login writes is not simply the account.
            forged.Request.Cookies.Add(new HttpCookie(Gallery.Common.Vars.AUTH_ADMIN_COOKIE_KEY, "admin"));
            Assert.Null(AdminBo.New.GetLoginAdmin(forged));
        }

        [Fact]
        public void NavigationMenusNeedANameAndAUrlLink()
        {
            var bo = NavigationBo.New;
            // Each validation failure returns 0 as the id and records its own error text.
            Assert.Equal(0, bo.AddNavMenu(new NavMenu { Name = "", Link = "/" }));
            Assert.Equal(new EmptyNameError().Text, FirstInfo());

            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            Assert.Equal(0, bo.AddNavMenu(new NavMenu { Name = "n", Link = "" }));
            Assert.Equal(new EmptyLinkError().Text, FirstInfo());

            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            // A javascript: link is refused with IllegalUrlFormatError on update.
            Assert.Equal(0, bo.UpdateNavMenu(new NavMenu { MenuId = 1, Name = "n", Link = "javascript:alert(1)" }));
            Assert.Equal(new IllegalUrlFormatError().Text, FirstInfo());

            var id = bo.AddNavMenu(new NavMenu { Name = "Home menu", Link = "http://example.com/", Position = NavMenuPosition.FootTool });
            Assert.True(id > 0);
            // The menu cache shows the new menu straight after the add, grouped by position.
            Assert.Contains(NavigationCM.AllNavMenuDic[NavMenuPosition.FootTool], m => m.MenuId == id);
            Assert.True(bo.DeleteNavMenu(id));
            // After deletion the FootTool group may be gone entirely or merely lack the menu; both
            // are accepted.
            Assert.False(NavigationCM.AllNavMenuDic.ContainsKey(NavMenuPosition.FootTool) && NavigationCM.AllNavMenuDic[NavMenuPosition.FootTool].Any(m => m.MenuId == id));
        }

        [Fact]
        public void SavePostAddsThenEditsWithATagRemovedAndMovesEarlierUploads()
        {
            var bo = PostBo.New;
            // A photo stored with PostId 0 stands for an upload made before its post exists; the
            // photo list check below shows that saving the new post attaches it.
            var photoId = new Gallery.SQLiteDataProvider.PhotoDao().AddPhoto(new Photo { Type = PhotoType.Topic, PostId = 0, FileName = "early", SavePath = "static/photo/0/early.png", ThumbPath = "static/photo/0/early_{0}x{1}.png" });
            // The tags have a space after the comma; a count of exactly 1 under "bo-b" shows the
            // name was matched without it. The year 1998 is used by no other test here, so the
            // month count is exactly 1.
            var post = new Post { Type = PostType.Topic, Status = PostStatus.Public, Title = "bo", Content = "x", Tags = "bo-a, bo-b", PublicTime = new DateTime(1998, 7, 1) };
            var postId = bo.SavePost(post);
            Assert.True(postId > 0);
            Assert.Equal(new[] { photoId }, PhotoBo.New.GetPhotoList(postId).Select(p => p.PhotoId));
            Assert.Equal(1, TagCM.AllTagList.Single(t => t.Name == "bo-b").PostCount);

            var edit = new Post { PostId = postId, Type = PostType.Article, Status = PostStatus.Public, Title = "bo edited", Content = "y", Tags = "bo-a", PublicTime = new DateTime(1998, 7, 1) };
            Assert.Equal(postId, bo.SavePost(edit));
            Assert.Equal("bo edited", bo.GetPost(postId).Title);
            // The edit drops "bo-b" and changes the type; the tag counts are recounted to 0 and 1.
            Assert.Equal(0, TagCM.AllTagList.Single(t => t.Name == "bo-b").PostCount);
            Assert.Equal(1, TagCM.AllTagList.Single(t => t.Name == "bo-a").PostCount);
            // Archive keys are the year and the unpadded month, as in "1998-7".
            Assert.Equal(1, PostCM.YearMonthArchives["1998-7"]);
            Assert.Equal(new[] { postId }, bo.GetPostList(PostStatus.Public, "bo-a", new PagerInfo { PageIndex = 1, PageSize = 5 }).Select(p => p.PostId));
            Assert.Empty(bo.GetPostList(PostStatus.Public, "no-such-tag", new PagerInfo { PageIndex = 1, PageSize = 5 }));

            Assert.True(bo.DeletePost(postId));
            // Deleting the month's only post removes its archive entry.
            Assert.False(PostCM.YearMonthArchives.ContainsKey("1998-7"));
            // Saving with the id of a deleted post returns 0 and records ActionFailedError.
            Assert.Equal(0, bo.SavePost(new Post { PostId = postId, Title = "gone" }));
            Assert.Equal(new ActionFailedError().Text, FirstInfo());
        }

        [Fact]
        public void UploadPhotoWritesTheFileAndItsThumbnails()
        {
            var photo = new Photo { Type = PhotoType.Gallery, SourceFileName = "wide.png", SourceFileStream = Png(400, 100) };
            var id = PhotoBo.New.UploadPhoto(photo);
            Assert.True(id > 0);
            var root = AppDomain.CurrentDomain.BaseDirectory;
            Assert.True(File.Exists(Path.Combine(root, photo.SavePath)));
            // ThumbPath is a format taking width and height; the 200x200 thumbnail of a 400x100
            // image is 200x50, scaled by one half to fit the box while keeping the 4:1 ratio.
            using (var thumb = Image.FromFile(Path.Combine(root, string.Format(photo.ThumbPath, 200, 200))))
                Assert.Equal(new Size(200, 50), thumb.Size);
            // The web path is the same relative path with a leading slash.
            Assert.Equal("/" + string.Format(photo.ThumbPath, 100, 100), photo.GetWebThumbPath(100, 100));

            Assert.True(PhotoBo.New.DeletePhoto(id));
            // Deleting the record also removes the original and its thumbnail from disk.
            Assert.False(File.Exists(Path.Combine(root, photo.SavePath)));
            Assert.False(File.Exists(Path.Combine(root, string.Format(photo.ThumbPath, 100, 100))));

            // Three arbitrary bytes named .png are no image, so the upload returns 0 with
            // FailedToUploadImageError.
            Assert.Equal(0, PhotoBo.New.UploadPhoto(new Photo { SourceFileName = "fake.png", SourceFileStream = new MemoryStream(new byte[] { 1, 2, 3 }) }));
            Assert.Equal(new FailedToUploadImageError().Text, FirstInfo());
        }

        [Fact]
        public void SpaceAvatarIsWrittenInEverySize()
        {
            Assert.True(SettingBo.New.UploadSpaceAvatar(Png(300, 200)));
            foreach (var size in Gallery.Common.Vars.AVATAR_SIZE_LIST)
            {
                // Each configured avatar size is written as static/profile/{width}_{height}.png at
                // exactly that size from the 300x200 source.
                using (var avatar = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "static", "profile", size[0] + "_" + size[1] + ".png")))
                    Assert.Equal(new Size(size[0], size[1]), avatar.Size);
            }
            // A one-byte stream is no image, and the upload reports false.
            Assert.False(SettingBo.New.UploadSpaceAvatar(new MemoryStream(new byte[] { 1 })));
        }
    }
}
