/*
 * Tests the routing, value parsing, JSON output, pager URL and template parsing code in-process,
 * with no running site. The route test builds Route objects directly. The router test registers
 * ignores and routes through static MvcRegistration calls, and the order of the MapRoute calls
 * decides which pattern answers a path. The parsing test sets a fake HttpContext.Current and
 * clears it in a finally block, so no later test sees that request. Most assertions pin an edge
 * case: a failed parse falls back to the default, splitting drops empty items, and pager links
 * encode the ampersand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using CALVOVIA.Model;
using CALVOVIA.MVC;
using CALVOVIA.MVC.SkinEngine;
using CALVOVIA.Routing;
using CALVOVIA.Utilities;
using Gallery.Entity;
using Xunit;

namespace Gallery.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// Builds a RouteValueDictionary from alternating key and value arguments, so it expects an
        /// even count: ("controller", "Post") gives one entry.
        /// </summary>
        private static RouteValueDictionary Values(params string[] pairs)
        {
            var values = new RouteValueDictionary();
            for (int i = 0; i < pairs.Length; i += 2)
                values.Add(pairs[i], pairs[i + 1]);
            return values;
        }

        [Fact]
        public void RoutesSplitSeveralParametersInOneSegmentAndApplyConstraints()
        {
            // Constraint values are regular expressions, so page must be all digits; "abc-pxy"
            // below fails because "xy" does not match.
            var page = Values("page", @"\d+");
            // Two parameters share one segment and are split at the literal "-p". "my-pic-p2"
            // gives TagName "my-pic", hyphen kept, and page "2". The URL has no controller, so
            // that value comes from the defaults.
            var tagPager = new Route("Tag/{TagName}-p{page}.aspx", Values("controller", "Post", "action", "Tag"), page, null, null);
            var data = tagPager.GetRouteData("Tag/my-pic-p2.aspx");
            Assert.Equal("my-pic", data.Values["TagName"]);
            Assert.Equal("2", data.Values["page"]);
            Assert.Equal("Post", data.Values["controller"]);
            Assert.Null(tagPager.GetRouteData("Tag/abc-pxy.aspx"));

            // Three hyphen-separated parameters in one segment: "Article-15-2.aspx" gives action
            // Article, PostId 15 and pb 2. The PostId constraint rejects "x". The pattern has one
            // segment, so a path with an extra leading folder gets null.
            var pageBreak = new Route("{action}-{PostId}-{pb}.aspx", Values("controller", "Post"), Values("PostId", @"\d+"), null, null);
            data = pageBreak.GetRouteData("Article-15-2.aspx");
            Assert.Equal("Article", data.Values["action"]);
            Assert.Equal("15", data.Values["PostId"]);
            Assert.Equal("2", data.Values["pb"]);
            Assert.Null(pageBreak.GetRouteData("Article-x-2.aspx"));
            Assert.Null(pageBreak.GetRouteData("Post/Article-15-2.aspx"));

            // The literal "UserCenter/" still matches the lower-case "usercenter". EditorType
            // takes the text before the literal "Editor", here "Gallery". Null defaults and
            // constraints are accepted.
            var editor = new Route("UserCenter/{EditorType}Editor.aspx", null, null, null, null);
            Assert.Equal("Gallery", editor.GetRouteData("usercenter/GalleryEditor.aspx").Values["EditorType"]);
        }

        [Fact]
        public void RouterTakesTheFirstMatchInOrderAndSkipsIgnoredPaths()
        {
            // Ignore rules are set before any route. A path ending in ".png", or lying under
            // "static/photo", gives null route data even though "{action}.aspx" could match it.
            MvcRegistration.IgnorePostfix(".png");
            MvcRegistration.IgnoreCatalog("static/photo");
            // The pager route is registered before the plain archive route, which would also
            // accept "2024-3-p2" and put everything after the first hyphen into Month.
            MvcRegistration.MapRoute("TestArchivePager", "Archive/{Year}-{Month}-p{page}.aspx", Values("controller", "Post", "action", "Archive"), Values("page", @"\d+"));
            MvcRegistration.MapRoute("TestArchive", "Archive/{Year}-{Month}.aspx", Values("controller", "Post", "action", "Archive"));
            MvcRegistration.MapRoute("TestTopLevel", "{action}.aspx", Values("controller", "Home"));

            var data = Router.GetRouteData("Archive/2024-3-p2.aspx");
            Assert.Equal("3", data.Values["Month"]);
            Assert.Equal("2", data.Values["page"]);
            // "2024-3-x" has no "-p" literal, so only the plain route matches it: Year "2024", and
            // Month gets the rest, "3-x", because Month has no constraint.
            Assert.Equal("3-x", Router.GetRouteData("Archive/2024-3-x.aspx").Values["Month"]);
            Assert.Equal("Login", Router.GetRouteData("Login.aspx").Values["action"]);
            // Routes added with MapRoute carry an MvcRouteHandler as their handler.
            Assert.IsType<MvcRouteHandler>(Router.GetRouteData("Login.aspx").RouteHandler);
            Assert.Null(Router.GetRouteData("logo.png"));
            Assert.Null(Router.GetRouteData("static/photo/1/a.aspx"));
            // No registered pattern has three segments, so "a/b/c.aspx" gives null rather than an
            // error.
            Assert.Null(Router.GetRouteData("a/b/c.aspx"));
        }

        [Fact]
        public void ParsingReadsIntsEnumsAndNullablesWithTheirDefaults()
        {
            // Leading whitespace is accepted (" 12" gives 12), and text that does not parse
            // returns the given default ("abc" gives 7).
            Assert.Equal(12, StringHelper.TryParse<int>(" 12", 0));
            Assert.Equal(7, StringHelper.TryParse<int>("abc", 7));
            // Enum names are matched without regard to case ("draft" gives Draft). A numeric
            // string maps to the member with that value ("-1" gives Recycle).
            Assert.Equal(PostStatus.Draft, StringHelper.TryParse<PostStatus>("draft", PostStatus.Public));
            Assert.Equal(PostStatus.Recycle, StringHelper.TryParse<PostStatus>("-1", PostStatus.Public));
            // For a nullable enum, unparsable text and null text both return the default, here
            // null.
            Assert.Null(StringHelper.TryParse<PostStatus?>("nothing", null));
            Assert.Null(StringHelper.TryParse<PostStatus?>(null, null));
            Assert.True(StringHelper.TryParse<bool>("true", false));
            // Split trims each item and drops empty items and items that fail to convert: "4,
            // x,,9" gives 4 and 9. Inner spaces survive, as in "b c".
            Assert.Equal(new[] { 4, 9 }, StringHelper.Split<int>("4, x,,9"));
            Assert.Equal(new[] { "a", "b c" }, StringHelper.Split<string>(" a ,, b c"));
            // Join separates items with a bare comma and adds no spaces.
            Assert.Equal("4,7,9", StringHelper.Join(new[] { 4, 7, 9 }));

            // A fake request whose only values are in the query string. HttpContext.Current is
            // static, so the finally block resets it to null.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/x.aspx", "PostStatus=Public&page=3&EditorType=Gallery"), new HttpResponse(TextWriter.Null));
            try
            {
                var helper = new PageHelper();
                // With HttpMethod.Get the value is read from the query string and converted as
                // TryParse does: "Public" gives PostStatus.Public.
                Assert.Equal(PostStatus.Public, helper.Get<PostStatus?>("PostStatus", HttpMethod.Get, null));
                Assert.Null(helper.Get<PostStatus?>("Missing", HttpMethod.Get, null));
                // "Gallery" converts to PostType.Gallery, so the default Article is not used.
                Assert.Equal(PostType.Gallery, helper.Get<PostType>("EditorType", HttpMethod.Get, PostType.Article));
                Assert.Equal(3, helper.GetInt("page", HttpMethod.Get, 1));
                // The query string holds "page", but nothing was posted, so asking for
                // HttpMethod.Post returns the default 0.
                Assert.Equal(0, helper.Get<int>("page", HttpMethod.Post, 0));
                Assert.Equal("x", helper.Get("TagName", HttpMethod.Get, "x"));
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void JsonOutputHonoursXJSONColumnAndItsKey()
        {
            // SourceFileStream is set so the test can show the stream property stays out of the
            // JSON. WebPath comes out as SavePath with a leading slash.
            var photo = new Photo { PhotoId = 3, SavePath = "static/photo/1/a.png", SourceFileStream = new MemoryStream() };
            // XPager(2, 10, 25) is page 2 with 10 records per page out of 25 records, so PageCount
            // is 3 (25 / 10 rounded up).
            var list = new PagePostList { PostList = new List<Post>(), Pager = new XPager(2, 10, 25) };
            // Data holds two objects of different types, and the JSON string is checked by
            // substring for fields of both.
            var json = JsonHelper.ConvertToJSON(new PageActionResult { Data = new object[] { photo, list } });

            Assert.Contains("\"PhotoId\":3", json);
            Assert.Contains("\"WebPath\":\"/static/photo/1/a.png\"", json);
            Assert.DoesNotContain("SourceFileStream", json);
            Assert.Contains("\"PostList\":[]", json);
            Assert.Contains("\"PageCount\":3", json);
        }

        [Fact]
        public void PagerUrlsKeepThePagePlaceholder()
        {
            // The first call adds PostStatus. The second replaces page's value with "{0}", and
            // page then comes after PostStatus. The braces stay unencoded, so the URL can serve as
            // the pager's format string.
            var url = PathHelper.ResolveParamUrl(PathHelper.ResolveParamUrl("/UserCenter/ArticleManager.aspx?page=4", "PostStatus", "Draft"), "page", "{0}");
            Assert.Equal("/UserCenter/ArticleManager.aspx?PostStatus=Draft&page={0}", url);
            // Values are URL-encoded, and a space becomes "+".
            Assert.Equal("/a.aspx?kw=a+b", PathHelper.ResolveParamUrl("/a.aspx", "kw", "a b"));

            // On page 2 of 3, the next link fills 3 into the "{0}" placeholder and writes the
            // ampersand as "&amp;" inside the href. The current page is a plain span, not a link.
            var pager = new XPager(2, 10, 25) { UrlFormat = url, CountInfo = "25" };
            Assert.Contains("href=\"/UserCenter/ArticleManager.aspx?PostStatus=Draft&amp;page=3\"", pager.ToString());
            Assert.Contains("<span>2</span>", pager.ToString());
            // With zero records the pager outputs the NoDataInfo text.
            Assert.Contains("none", new XPager(1, 10, 0) { NoDataInfo = "none" }.ToString());
        }

        [Fact]
        public void SkinEngineTurnsDollarNamesIntoExpressions()
        {
            // "$Post.Title" becomes a "<%= %>" expression. "$5" is left as it is, since a digit
            // does not start a name.
            Assert.Equal("<p><%=Post.Title %> costs $5</p>", new XTemplateParser().Parse("<p>$Post.Title costs $5</p>"));
        }
    }
}
