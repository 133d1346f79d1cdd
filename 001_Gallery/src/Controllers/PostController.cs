/*
 * Exposes JSON endpoints for saving, deleting and reading posts and for listing public articles.
 * Each action fills a PageActionResult, lets a PostBo from BoBase<PostBo>.New do the work, and
 * maps the outcome to Success or Error. The two write actions require a signed-in user; the two
 * read actions do not. On failure, the first message the business layer left in
 * XContext.Current.InfoPot is preferred over a fixed text, and any caught exception is logged and
 * its message returned.
 */
using System;
using CALVOVIA.Common;
using CALVOVIA.MVC;
using CALVOVIA.Model;
using CALVOVIA.Utilities;
using Gallery.Entity;
using Gallery.BLL;
using Gallery.ActionFilters;
using System.Collections.Generic;
using Gallery.Model;

namespace Gallery.Controllers
{
    /// <summary>
    /// 帖子管理控制器
    /// </summary>
    public class PostController : ControllerBase
    {
        /// <summary>
        /// 保存帖子数据
        /// </summary>
        /// <returns></returns>
        public JsonResult SavePostAction()
        {
            //获取提交的数据
            Post post = new Post();
            // The form is bound before the try block, so an exception thrown while binding is not
            // handled by this action's catch.
            post.LoadFromPostForm(this.Request);

            //准备返回结果
            PageActionResult result = new PageActionResult();

            try
            {
                // The early return happens before any business object is created, so an anonymous
                // request changes nothing and carries no Data.
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }

                PostBo bo = BoBase<PostBo>.New;
                //执行添加，修改
                int newPostId = bo.SavePost(post);
                // SavePost returns the post id; only a value above zero counts as success, and
                // zero or a negative value takes the error branch.
                if (newPostId > 0)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "保存成功";
                }
                else
                {
                    result.Result = PageActionResultType.Error;
                    // The business layer can record why it refused in the per-request InfoPot;
                    // only the first entry's Text is shown, and the generic text is used when
                    // nothing was recorded.
                    if (CALVOVIA.Context.XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = CALVOVIA.Context.XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "保存失败";
                    }
                }

                //返回数据
                result.Data = post;
            }
            catch (Exception ex)
            {
                //写日志
                LogHelper.WriteLog(ex);
                // The exception's own message replaces the fixed texts, so clients may see
                // low-level error wording.
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }

        /// <summary>
        /// 删除指定的帖子
        /// </summary>
        /// <returns></returns>
        public JsonResult DeletePostAction()
        {
            //准备返回结果
            PageActionResult result = new PageActionResult();
            try
            {
                if (!AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current))
                {
                    result.Result = PageActionResultType.Error;
                    result.Message = "未登陆";
                    return Json(result);
                }

                //帖子ID
                int postId = Helper.Get<int>("PostId", HttpMethod.Post, 0);

                PostBo bo = BoBase<PostBo>.New;
                // A missing PostId arrives here as 0, the default passed to Helper.Get; how PostBo
                // treats that is decided there, and a false result takes the error branch.
                bool isSuccess = bo.DeletePost(postId);
                if (isSuccess)
                {
                    result.Result = PageActionResultType.Success;
                    result.Message = "删除成功";
                }
                else
                {
                    result.Result = PageActionResultType.Error;
                    if (CALVOVIA.Context.XContext.Current.InfoPot.HasInfo)
                    {
                        result.Message = CALVOVIA.Context.XContext.Current.InfoPot.GetFirst().Text;
                    }
                    else
                    {
                        result.Message = "删除失败";
                    }
                }

                // The requested id is echoed back whether or not the delete succeeded, so the
                // client can match the response to its request.
                result.Data = postId;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }

        /// <summary>
        /// 获取帖子数据
        /// </summary>
        /// <returns></returns>
        public JsonResult GetPostPageContent()
        {
            //准备返回结果
            PageActionResult result = new PageActionResult();
            // Sign-in status is read outside the try. It decides whether non-public posts are
            // visible.
            bool isLogin = Gallery.ActionFilters.AuthorisationFilter.CheckIsLogin(System.Web.HttpContext.Current);
            //帖子ID
            int postId = Helper.Get<int>("PostId", HttpMethod.Get, 0);
            // pb is the 1-based page number inside a paged post; it is clamped further down, so
            // out-of-range values are served rather than rejected.
            int page = Helper.Get<int>("pb", 1);

            try
            {
                PostBo bo = BoBase<PostBo>.New;
                Post info = bo.GetPost(postId);
                // Anonymous readers see only public posts. Anything else, or a missing post,
                // becomes an empty Post whose PostId is 0, so the action still reports Success but
                // with no data.
                if (info == null || (info.Status == PostStatus.Public || isLogin) == false)
                {
                    info = new Post();
                }
                // For the empty placeholder, result.Data stays unset even though Result is
                // Success.
                if (info.PostId > 0)
                {
                    PageData<string> data = new PageData<string>();
                    //判断是否有分页
                    if (info.PageBreakList != null && info.PageBreakList.Count > 0)
                    {
                        // A pb outside the post's pages is served as its first or last page.
                        page = Math.Max(1, Math.Min(page, info.PageBreakList.Count));
                        //分页内容
                        PageBreak pageBreak = info.PageBreakList[page - 1];
                        //生成HTML版本
                        string newContent = pageBreak.GetPageContent(info.Content);
                        // Example: with 3 page breaks and pb=5, page becomes 3, the list index is
                        // 2, PageIndex is 3 and RecordCount is 3; pb=0 gives page 1. RecordCount
                        // here counts pages.
                        data.PageIndex = page;
                        data.RecordCount = info.PageBreakList.Count;
                        data.Data = newContent;
                    }
                    else
                    {
                        // A post without page breaks is sent whole as a single page, so clients
                        // handle both cases through the same PageIndex and RecordCount fields.
                        data.PageIndex = 1;
                        data.RecordCount = 1;
                        data.Data = info.Content;
                    }

                    result.Data = data;
                }
                result.Result = PageActionResultType.Success;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }

        /// <summary>
        /// Returns public articles page by page for public listing. No login is
        /// required.
        /// </summary>
        public JsonResult GetPagePostList()
        {
            //准备返回结果
            PageActionResult result = new PageActionResult();
            PagePostList pagePostList = new PagePostList();

            try
            {
                PostBo bo = BoBase<PostBo>.New;
                PagerInfo pager = new PagerInfo();
                // Page number and size come from the query string as page and ps, defaulting to 1
                // and 10, and are passed on without range checks here.
                pager.PageIndex = Helper.GetInt("page", HttpMethod.Get, 1);
                pager.PageSize = Helper.GetInt("ps", HttpMethod.Get, 10);
                // Only posts that are both Public and of type Article are returned, which is why
                // this action needs no sign-in.
                List<Post> postList = bo.GetPostList(PostStatus.Public, PostType.Article, pager);

                pagePostList.PostList = postList;
                // XPager is built from the same PagerInfo after GetPostList has run, so it carries
                // whatever values the pager holds after that call.
                pagePostList.Pager = new XPager(pager);

                result.Data = pagePostList;
                result.Result = PageActionResultType.Success;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                result.Result = PageActionResultType.Error;
                result.Message = ex.Message;
            }

            //返回结果
            return Json(result);
        }

    }
}
