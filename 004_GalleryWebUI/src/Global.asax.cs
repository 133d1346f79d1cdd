/*
 * Sets up the web application's lifecycle. At startup it registers static-file and folder
 * exclusions plus URL routes with the MVC routing layer, then stores the database version in
 * AppInfo. Each request starts a page-processing timer and hands its context to the router, which
 * needs the routes registered in Application_Start. Unhandled errors are cleared and written out
 * by ShowErrorHtml, either as JSON when the query string carries __AJAX or as an HTML page, with
 * status 404 or 500; only non-404 errors are logged.
 */
using System;
using System.Web;
using CALVOVIA.MVC;
using Gallery.Common;
using Gallery.Contract;
using CALVOVIA.Context;

namespace Gallery.WebUI
{
    public class Global : System.Web.HttpApplication
    {

        /// <summary>
        /// Builds the whole route table. Several routes share one constraint dictionary, and the
        /// pattern with a -p{page} suffix is registered before the plain pattern it extends,
        /// because the plain form can match the same URL too, e.g. Tag/cats-p2 fits Tag/{TagName}
        /// with TagName cats-p2.
        /// </summary>
        private void MvcRegister()
        {
            // 注册忽略文件
            MvcRegistration.Register(false);
            MvcRegistration.IgnorePostfix(".ico");
            MvcRegistration.IgnorePostfix(".gif");
            MvcRegistration.IgnorePostfix(".jpg");
            MvcRegistration.IgnorePostfix(".png");
            MvcRegistration.IgnorePostfix(".bmp");
            MvcRegistration.IgnorePostfix(".txt");
            MvcRegistration.IgnorePostfix(".doc");

            // 忽略指定目录
            MvcRegistration.IgnoreCatalog("static/photo");
            MvcRegistration.IgnoreCatalog("static/profile");

            // 首页路由
            CALVOVIA.Routing.RouteValueDictionary pageConstaints = new CALVOVIA.Routing.RouteValueDictionary();
            // The page segment must be digits, so p3 gives page 3, while a URL like pabc does not
            // match HomePager.
            pageConstaints.Add("page", @"\d+");
            CALVOVIA.Routing.RouteValueDictionary homeDefaults = new CALVOVIA.Routing.RouteValueDictionary();
            homeDefaults.Add("controller", "Home");
            homeDefaults.Add("action", "Index");
            // Default with the site suffix and Default.aspx both resolve to Home/Index; HomePager
            // reuses the same defaults and only adds the numeric page.
            MvcRegistration.MapRoute("Entry", "Default" + Vars.URL_SUFFIX, homeDefaults);
            MvcRegistration.MapRoute("Entry2", "Default.aspx", homeDefaults);
            MvcRegistration.MapRoute("HomePager", "p{page}" + Vars.URL_SUFFIX, homeDefaults, pageConstaints);

            // 文章列表路由
            CALVOVIA.Routing.RouteValueDictionary tagListDefaults = new CALVOVIA.Routing.RouteValueDictionary();
            tagListDefaults.Add("controller", "Post");
            tagListDefaults.Add("action", "Tag");
            MvcRegistration.MapRoute("TagPostListPager", "Tag/{TagName}-p{page}" + Vars.URL_SUFFIX, tagListDefaults, pageConstaints);
            MvcRegistration.MapRoute("TagPostList", "Tag/{TagName}" + Vars.URL_SUFFIX, tagListDefaults);

            CALVOVIA.Routing.RouteValueDictionary archiveListDefaults = new CALVOVIA.Routing.RouteValueDictionary();
            archiveListDefaults.Add("controller", "Post");
            archiveListDefaults.Add("action", "Archive");
            // Year and Month carry no constraint, so any text between the dashes is accepted and
            // passed to the Archive action as is.
            MvcRegistration.MapRoute("ArchivePostListPager", "Archive/{Year}-{Month}-p{page}" + Vars.URL_SUFFIX, archiveListDefaults, pageConstaints);
            MvcRegistration.MapRoute("ArchivePostList", "Archive/{Year}-{Month}" + Vars.URL_SUFFIX, archiveListDefaults);

            CALVOVIA.Routing.RouteValueDictionary searchListDefaults = new CALVOVIA.Routing.RouteValueDictionary();
            searchListDefaults.Add("controller", "Post");
            searchListDefaults.Add("action", "Search");
            MvcRegistration.MapRoute("SearchPost", "Search" + Vars.URL_SUFFIX, searchListDefaults);
            // Keyword listings under Folder/ use the same Search action as the plain Search URL,
            // with the keyword taken from the path as kw.
            MvcRegistration.MapRoute("SearchPostListPager", "Folder/{kw}-p{page}" + Vars.URL_SUFFIX, searchListDefaults, pageConstaints);
            MvcRegistration.MapRoute("SearchPostList", "Folder/{kw}" + Vars.URL_SUFFIX, searchListDefaults);

            // 会员中心路由
            CALVOVIA.Routing.RouteValueDictionary centerDefaults = new CALVOVIA.Routing.RouteValueDictionary();
            centerDefaults.Add("controller", "UserCenter");
            centerDefaults.Add("action", "PostEditor");
            // EditorType is whatever precedes the literal Editor, e.g. UserCenter/ArticleEditor
            // gives EditorType Article; PostEditor adds a PostId that has no digit constraint
            // here.
            MvcRegistration.MapRoute("PostWriter", "UserCenter/{EditorType}Editor" + Vars.URL_SUFFIX, centerDefaults);
            MvcRegistration.MapRoute("PostEditor", "UserCenter/{EditorType}Editor-{PostId}" + Vars.URL_SUFFIX, centerDefaults);

            // 文章显示路由
            CALVOVIA.Routing.RouteValueDictionary idConstaints = new CALVOVIA.Routing.RouteValueDictionary();
            // Unlike the user-center routes, post display requires PostId to be digits, which
            // keeps names like ArticleList or GalleryList from being read as {action}-{PostId}.
            idConstaints.Add("PostId", @"\d+");
            CALVOVIA.Routing.RouteValueDictionary postDefaults = new CALVOVIA.Routing.RouteValueDictionary();
            postDefaults.Add("controller", "Post");
            // The action comes from the URL itself; a URL shaped like Show-12-3 supplies action
            // Show, PostId 12 and pb 3, and the two-part form Show-12 falls to PostDetail.
            MvcRegistration.MapRoute("PostPageBreak", "{action}-{PostId}-{pb}" + Vars.URL_SUFFIX, postDefaults, idConstaints);
            MvcRegistration.MapRoute("PostDetail", "{action}-{PostId}" + Vars.URL_SUFFIX, postDefaults, idConstaints);

            // 特定文章列表路由
            CALVOVIA.Routing.RouteValueDictionary articleListDefaults = new CALVOVIA.Routing.RouteValueDictionary();
            articleListDefaults.Add("controller", "Post");
            articleListDefaults.Add("action", "ArticleList");
            MvcRegistration.MapRoute("ArticleList", "ArticleList" + Vars.URL_SUFFIX, articleListDefaults);
            MvcRegistration.MapRoute("PagerArticleList", "ArticleList-p{page}" + Vars.URL_SUFFIX, articleListDefaults, pageConstaints);

            // 画廊瀑布图路由
            CALVOVIA.Routing.RouteValueDictionary galeryListDefaults = new CALVOVIA.Routing.RouteValueDictionary();
            galeryListDefaults.Add("controller", "Post");
            galeryListDefaults.Add("action", "GalleryList");
            MvcRegistration.MapRoute("GalleryList", "GalleryList" + Vars.URL_SUFFIX, galeryListDefaults);
            MvcRegistration.MapRoute("PagerGalleryList", "GalleryList-p{page}" + Vars.URL_SUFFIX, galeryListDefaults, pageConstaints);

            // 其他控制器路由
            CALVOVIA.Routing.RouteValueDictionary defaults = new CALVOVIA.Routing.RouteValueDictionary();
            defaults.Add("controller", "Home");
            // Any single-segment name with the suffix becomes an action on the Home controller.
            MvcRegistration.MapRoute("TopLevel", "{action}" + Vars.URL_SUFFIX, defaults);

            // The catch-all two-segment route reuses homeDefaults, so Home and Index are its
            // default controller and action.
            MvcRegistration.MapRoute("Default", "{controller}/{action}" + Vars.URL_SUFFIX, homeDefaults);
        }

        protected void Application_Start(object sender, EventArgs e)
        {
            // Routes are registered before the database is read.
            MvcRegister();

            IDbDao dbDao = DaoFactory.DbDao;
            // The version reported by the data layer is kept in AppInfo for the rest of the
            // application's lifetime.
            AppInfo.Database = dbDao.GetDatabaseVersion();
        }

        protected void Session_Start(object sender, EventArgs e)
        {

        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            // web请求开始前的处理事件
            XContext.Current.StartPageProcessWatch();

            HttpApplication app = sender as HttpApplication;
            // Routing is driven here for every request, including the file types and folders set
            // to be ignored during registration.
            CALVOVIA.Routing.Router.Run(app.Context);
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        }

        protected void Application_Error(object sender, EventArgs e)
        {
            // GetLastError returns null when no exception is pending, in which case nothing is
            // done.
            Exception exc = Server.GetLastError();

            if (exc == null)
                return;

            Exception baseException = exc.GetBaseException();
            // A NullReferenceException whose TargetSite is declared in IIS7WorkerRequest returns
            // before ClearError, so this handler neither logs it nor writes a response.
            if (baseException is NullReferenceException && (baseException as NullReferenceException).TargetSite.DeclaringType.FullName == "System.Web.Hosting.IIS7WorkerRequest")
            {
                return;
            }

            // Clearing the error stops ASP.NET from rendering its own error page in place of the
            // one written below.
            Server.ClearError();

            // Without a current context the error is still cleared, but no response is written.
            if (HttpContext.Current != null)
            {
                string errID;
                // Not-found errors are not logged; the empty ID later becomes the placeholder
                // "error".
                if (baseException is HttpException && (baseException as HttpException).GetHttpCode() == 404)
                {
                    errID = string.Empty;
                }
                else
                {
                    // WriteLog returns an identifier that is shown on the error page so a report
                    // can be matched to the log entry.
                    errID = CALVOVIA.Utilities.LogHelper.WriteLog(baseException);
                }

                // The __AJAX query value is parsed as a bool, falling back to false when it is
                // missing or cannot be parsed.
                bool isAjax = CALVOVIA.Utilities.StringHelper.TryParse<bool>(HttpContext.Current.Request.QueryString["__AJAX"], false);
                ShowErrorHtml(HttpContext.Current, isAjax, baseException, errID);
            }
        }

        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {

        }

        private void ShowErrorHtml(System.Web.HttpContext context, bool isAjax, Exception ex, string errorID)
        {
            // An empty ID is replaced by the placeholder "error", which the 500 page checks to
            // decide whether to print an Error ID line.
            if (string.IsNullOrEmpty(errorID))
                errorID = "error";

            // Any output already buffered for the failed request is discarded so only the error
            // body is sent.
            Response.Clear();
            Response.ClearContent();
            int statusCode = 500;
            // The same 404 test as in Application_Error; every other exception type or HTTP code
            // is reported as 500.
            if (ex is HttpException && (ex as HttpException).GetHttpCode() == 404)
            {
                statusCode = 404;
                context.Response.Status = "404 Not Found";
                context.Response.StatusCode = 404;
            }
            else
            {
                statusCode = 500;
                context.Response.Status = "500 Internal Server Error";
                context.Response.StatusCode = 500;
            }
            context.Response.HeaderEncoding = System.Text.Encoding.UTF8;
            context.Response.ContentEncoding = System.Text.Encoding.UTF8;
            if (isAjax)
            {
                // AJAX callers get a JSON result carrying the exception message and the status
                // code instead of an HTML page.
                CALVOVIA.Model.PageActionResult ret = new CALVOVIA.Model.PageActionResult(CALVOVIA.Model.PageActionResultType.Exception, ex.Message, statusCode);
                context.Response.ContentType = "application/json";
                context.Response.Write(ret.ToJSON());
            }
            else
            {

                // Both pages load error_bg.png from this folder under the site's relative web
                // root.
                string imgUrl = CALVOVIA.Common.Globals.RelativeWebRoot + "Content/images/";

                context.Response.ContentType = "text/html";
                if (statusCode == 404)
                {
                    // The 404 page shows the HTML-encoded exception message and a link built from
                    // AppInfo.Link and AppInfo.AppName.
                    Response.Write(@"
<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">
<html xmlns=""http://www.w3.org/1999/xhtml"">
<head>
    <meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"" />
    <title>404 Not Found - Powered by " + AppInfo.AppName + @"</title>
    <style type=""text/css"">
        body{margin:0;padding:0 100px;font:12px ""Segoe UI"",Helvetica,Arial,sans-serif;background:url('" + imgUrl + @"error_bg.png') repeat-x 0 -70px;}
        h1{padding-left:70px;height:70px;line-height:70px;margin:0 0 0 -70px;font-size:130%;white-space:nowrap;background:url('" + imgUrl + @"error_bg.png') no-repeat;}
        ul{margin:40px 0;padding:0 0 0 1.2em;font-size:120%;}
        li{margin-bottom:0.2em;}
        pre{margin:5px 10px 0 0;padding:10px;background:#ffe;white-space:pre;}
        code{font-size:90%;font-family:Consolas,""Courier New"",monospace;}
        a:link, a:visited{color:#06C;text-decoration:none;}
        .red{color:#c00;}
    </style>
</head>
<body>
    <h1>This page can not be found</h1>
    <ul>
        <li>System Prompted: <code class=""red"">" + HttpUtility.HtmlEncode(ex.Message) + @"</code></li>
    </ul>
    <p>If you have any questions. More technical support, please visit <a href=""" + AppInfo.Link + @""" target=""_target"">" + AppInfo.AppName + @" technical support site</a></p>
</body>
</html>
");
                }
                else
                {
                    // The 500 page adds an Error ID item only when errorID differs from the
                    // placeholder, e.g. a logged ID is shown, while the placeholder "error" leaves
                    // the line out.
                    Response.Write(@"
<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">
<html xmlns=""http://www.w3.org/1999/xhtml"">
<head>
    <meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"" />
    <title>System Error - Powered by " + AppInfo.AppName + @"</title>
    <style type=""text/css"">
        body{margin:0;padding:0 100px;font:12px ""Segoe UI"",Helvetica,Arial,sans-serif;background:url('" + imgUrl + @"error_bg.png') repeat-x 0 -70px;}
        h1{padding-left:70px;height:70px;line-height:70px;margin:0 0 0 -70px;font-size:130%;white-space:nowrap;background:url('" + imgUrl + @"error_bg.png') no-repeat;}
        ul{margin:40px 0;padding:0 0 0 1.2em;font-size:120%;}
        li{margin-bottom:0.2em;}
        pre{margin:5px 10px 0 0;padding:10px;background:#ffe;white-space:pre;}
        code{font-size:90%;font-family:Consolas,""Courier New"",monospace;}
        a:link, a:visited{color:#06C;text-decoration:none;}
        .red{color:#c00;}
    </style>
</head>
<body>
    <h1>A system error occurred, the error message has been recorded, please contact the website master</h1>
    <ul>
        <li>Error Message: <code class=""red"">" + HttpUtility.HtmlEncode(ex.Message) + @"</code></li>" + (errorID == "error" ? "" : @"
        <li>Error ID: <code class=""red"">" + HttpUtility.HtmlEncode(errorID) + @"</code></li>") + @"
    </ul>
    <p>If you have any questions. More technical support, please visit <a href=""" + AppInfo.Link + @""" target=""_target"">" + AppInfo.AppName + @" technical support site</a></p>
</body>
</html>
");
                }
            }
            // Ending the response stops further processing, so nothing is appended after the error
            // body.
            Response.End();
        }
    }
}
