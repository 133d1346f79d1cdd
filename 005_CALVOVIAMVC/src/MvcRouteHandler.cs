/*
 * Turns a route match into the IHttpHandler that serves the request. GetHttpHandler first calls
 * InitControllerData, which merges the route values into the query string text, records the
 * controller and action names, finds the controller in MvcRegistration.ControllerContainer,
 * invokes the action, and saves its result and model in MvcViewData. GetVirtualPath then picks a
 * path from the result's runtime type and UseSkinEngine. BuildManager compiles whatever that path
 * resolves to, including pages supplied by MvcVirtualPathProvider.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using CALVOVIA.Model;
using CALVOVIA.Routing;

namespace CALVOVIA.MVC
{
    public class MvcRouteHandler : IRouteHandler
    {
        /// <summary>
        /// Exceptions from InitControllerData reach the caller, because only the BuildManager call
        /// sits inside the try. These include the 404 for a non-ActionResult action and any
        /// reflection-wrapped exception thrown by the action itself.
        /// </summary>
        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {            
            string areaName, controllerName, actionName, viewName;

            // 初始化 MVC 框架所需的上下文

            Type actionResultType = InitControllerData(requestContext, out areaName, out controllerName, out actionName, out viewName);

            // 根据上下文环境获得虚路径

            string virtualPath = GetVirtualPath(requestContext, actionResultType, areaName, controllerName, actionName, viewName);

            // GetVirtualPath as written always returns a string, so this 404 is reached only when
            // an override returns null.
            if (virtualPath == null)
            {
                throw new HttpException(404, "Mvc Page Not Found");
            }

            // A missing controller or action does not stop the request here. InitControllerData
            // returns null, GetVirtualPath still builds a view path from the action name, and the
            // catch below takes over only if that path cannot be compiled.
            try
            {
                // 载入 Action Result 对应的虚路径
                IHttpHandler httpHandler = BuildManager.CreateInstanceFromVirtualPath(virtualPath, typeof(IHttpHandler)) as IHttpHandler;

                return httpHandler;
            }
            catch
            {
                // 如果 Action Result 对应的虚路径出错，返回 404 状态并载入默认页面
                requestContext.HttpContext.Response.StatusCode = 404;
                requestContext.HttpContext.Response.Status = "404 Not Found";

                // Any failure while loading the view, including a compile error in an existing
                // view, lands here: the status is set to 404 and /Default.aspx is served instead.
                // If that page cannot be built either, the exception is not caught.
                IHttpHandler httpHandler = BuildManager.CreateInstanceFromVirtualPath("/Default.aspx", typeof(IHttpHandler)) as IHttpHandler;

                return httpHandler;
            }
        }
        
        /// <summary>
        /// Returns the runtime type of the action's result, or null when the controller or action
        /// is not found. viewName is always set, from the result's ViewName or else from the action
        /// name. areaName stays null unless the route supplied an area.
        /// </summary>
        public virtual Type InitControllerData(RequestContext requestContext, out string areaName, out string controllerName, out string actionName, out string viewName)
        {
            // 因为 Router.dll 将 Url 片段截取并转换为键值型的 RouteValueDictionary，但是把原始 Url 中的 QueryString 部分完全忽略，我们要补充该操作判断如下

            // 获取当前请求的上下文
            HttpWorkerRequest workerRequest = GetWorkerRequest(requestContext.HttpContext);

            // 获取原始 Url 中的 QueryString 片段
            string queryString = workerRequest.GetQueryString();

            // 获取路由关键值列表
            RouteValueDictionary values = requestContext.RouteData.Values;
            RouteValueDictionary dataTokens = requestContext.RouteData.DataTokens;

            // 合并 QueryString  到 RouteValueDictionary 中            

            string tempQueryString = string.Empty;

            // Rebuilds a query string from the route values in the dictionary's enumeration order,
            // URL-encoding each value but not its key, then appends the raw query. With
            // controller=Home, action=Index and raw query page=2 this gives
            // controller=Home&action=Index&page=2. With no raw query the trailing & is dropped,
            // giving controller=Home&action=Index.
            foreach (KeyValuePair<string, object> pair in values)
            {
                tempQueryString += pair.Key + "=" + HttpUtility.UrlEncode(pair.Value.ToString()) + "&";
            }

            if (string.IsNullOrEmpty(queryString))
            {
                tempQueryString = tempQueryString.Substring(0, tempQueryString.Length - 1);
            }
            else
            {
                tempQueryString = tempQueryString + queryString;
            }

            // 注射 QueryString 到 System.Web.HttpContext 上下文的 System.Web.HttpRequest 实例的内部受保护属性 queryStringText 中
            InjectQueryString(requestContext.HttpContext, tempQueryString);

            // 在执行 Mvc 控制器之前预先为区域、控制器、方法名、视图的变量赋值
            areaName = null;
            // The names are used verbatim, and the container lookups and GetMethod below compare
            // them case-sensitively. A route value of home therefore does not find a controller
            // registered as Home.
            controllerName = values["controller"].ToString();
            actionName = values["action"].ToString();
            requestContext.HttpContext.Items[MvcVars.CONTROLLER_CIKEY] = controllerName;
            requestContext.HttpContext.Items[MvcVars.ACTION_CIKEY] = actionName;            

            // 验证控制器和方法名的有效性

            ControllerBase controllerInstance = null;
            {
                {
                    // 查找当前请求对应的区域（如果存在）
                    if (values.ContainsKey(MvcVars.AREA_KEY))
                    {
                        // An area missing from ControllerContainer leaves controllerInstance null,
                        // but areaName keeps the value, so GetVirtualPath still builds an Areas
                        // path for it.
                        areaName = values[MvcVars.AREA_KEY].ToString();
                        // 如果在容器中能查找到对应的区域
                        if (MvcRegistration.ControllerContainer.ContainsKey(areaName))
                        {
                            Dictionary<string, ControllerBase> controllerContainer = MvcRegistration.ControllerContainer[areaName];

                            // 如果能在区域中查找到对应的控制器
                            if (controllerContainer.ContainsKey(controllerName))
                            {
                                controllerInstance = controllerContainer[controllerName];
                            }
                        }
                    }
                    else if (MvcRegistration.ControllerContainer.ContainsKey(MvcVars.DEFAULT_AREA_NAME))
                    {
                        // Without an area value only the default area is searched, so controllers
                        // filed under a registered area need a route that supplies area.
                        Dictionary<string, ControllerBase> controllerContainer = MvcRegistration.ControllerContainer[MvcVars.DEFAULT_AREA_NAME];

                        // 如果能在区域中查找到对应的控制器
                        if (controllerContainer.ContainsKey(controllerName))
                        {
                            controllerInstance = controllerContainer[controllerName];
                        }
                    }                     

                    // 如果得到了控制器实例，执行相应的方法
                    {
                        {
                            {
                                {
                                    {
                                        if (controllerInstance != null)
                                        {
                                            // 查找方法
                                            Type controllerType = controllerInstance.GetType();
                                            // Finds public methods only, by exact case, and throws
                                            // AmbiguousMatchException when the name is overloaded.
                                            MethodInfo actionMethod = controllerType.GetMethod(actionName);

                                            if (actionMethod != null)
                                            {
                                                Type actionMethodReturnType = actionMethod.ReturnType;

                                                // The declared return type is checked before the
                                                // call, so a method declared as returning object is
                                                // rejected with a 404 whatever it would return.
                                                if (typeof(ActionResult).IsAssignableFrom(actionMethodReturnType))
                                                {
                                                    // Invoked with no arguments on the single controller
                                                    // instance created by MvcRegistration, so actions
                                                    // must be parameterless.
                                                    ActionResult actionResult = actionMethod.Invoke(controllerInstance, null) as ActionResult;

                                                    // MvcPage.Model and MvcHttpHandler.ProcessRequest
                                                    // read the result back from view data once the
                                                    // handler is built.
                                                    MvcViewData mvcViewData = MvcViewData.Get();

                                                    mvcViewData.ViewResult = actionResult;
                                                    mvcViewData.Model = actionResult.Model;
                                                    // The path follows the result returned, not the declared type.
                                                    actionMethodReturnType = actionResult.GetType();

                                                    MvcViewData.Set(mvcViewData);

                                                    viewName = actionResult.ViewName;

                                                    // An action Index whose result has no ViewName
                                                    // renders view Index; one whose ViewName is Detail
                                                    // renders Detail.
                                                    if (string.IsNullOrEmpty(viewName))
                                                    {
                                                        viewName = actionName;
                                                    }
                                                }
                                                else
                                                {
                                                    throw new HttpException(404, "Mvc Page Not Found");
                                                }

                                                // For example, a method declared as ActionResult
                                                // that returns Json(data) yields JsonResult here, so
                                                // GetVirtualPath takes the handler branch.
                                                return actionMethodReturnType;
                                            }
                                            else
                                            {
                                                // 如果没有找到控制器方法（Action Method），则不需要获取虚路径对象
                                                viewName = actionName;
                                                // A null type skips the HandlerResult branch in
                                                // GetVirtualPath, so a missing action is looked up
                                                // as a view of the same name.
                                                return null;
                                            }
                                        }
                                        else
                                        {
                                            // 如果没有找到控制器实例对象（Controller Instance），则不需要获取虚路径对象
                                            viewName = actionName;
                                            return null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// A HandlerResult type gives an .ashx under the handler directory, which
        /// MvcVirtualPathProvider serves as a stub for MvcHttpHandler. Otherwise, UseSkinEngine
        /// gives an .aspx under the skin directory, which maps to a template file. Failing both,
        /// the result is a real .aspx under Views. The Areas segment is added only when areaName is
        /// non-empty and differs, case-sensitively, from the default area name.
        /// </summary>
        public virtual string GetVirtualPath(RequestContext requestContext, Type actionResultType, string areaName, string controllerName, string actionName, string viewName)
        {
            // 如果直接返回一个 CALVOVIA.MVC.HandlerResult.ContextMethod 的原始数据（JSON、XML、STRING ...）
            // 当前环境是： HandlerResult 类型, 图片、JSON、XML，是用委托处理的，根本不需要视图。
            // 这种情况下用 *.ashx 虚路径来实现
            // ~/XT-MVC-Virtual-Handlers/Area/View.ashx
            // 处理 Virtual Handlers

            // 如果希望直接返回一个原始数据（JSON 或 XML），利用 CALVOVIA.MVC.HandlerResult.ContextMethod 可实现
            // 如果希望直接返回一个带有完整布局的 HTML 页面到浏览器，利用虚路径生成技术那可以实现，而且支持 MVC 视图引擎 —— SkinEngine
            // HandlerResult 类型的对象：图片、JSON、XML ... 
            // 需要输出原始数据

            // 虚路径，用于生成 HttpHandler
            string actionVirutalPath = null;
            
            // For area Blog, controller Post, view Show and a JsonResult this gives
            // ~/XT-MVC-Virtual-Handlers/Areas/Blog/Views/Post/Show.ashx; without an area it gives
            // ~/XT-MVC-Virtual-Handlers/Views/Post/Show.ashx.
            if (actionResultType != null && typeof(HandlerResult).IsAssignableFrom(actionResultType))
            {
                // 构造区域虚路径
                if (!string.IsNullOrEmpty(areaName) && string.Compare(areaName, MvcVars.DEFAULT_AREA_NAME) != 0)
                {
                    // ~/XT-MVC-Virtual-Handlers/Area/Views/Controller/Action.ashx
                    actionVirutalPath = "~/" + MvcVars.HANDLER_VIRTUAL_PATH_DIRECTORY + "/" + MvcVars.AREAS_DIRECTORY + "/" + areaName + "/" + MvcVars.VIEWS_DIRECTORY + "/" + controllerName + "/" + viewName + ".ashx";
                }
                else // 构造非区域虚路径
                {
                    // ~/XT-MVC-Virtual-Handlers/Views/Controller/Action.ashx
                    actionVirutalPath = "~/" + MvcVars.HANDLER_VIRTUAL_PATH_DIRECTORY + "/" + MvcVars.VIEWS_DIRECTORY + "/" + controllerName + "/" + viewName + ".ashx";
                }
            }
            else if (MvcRegistration.UseSkinEngine)
            {     
                // 构造区域虚路径
                if (!string.IsNullOrEmpty(areaName) && string.Compare(areaName, MvcVars.DEFAULT_AREA_NAME) != 0)
                {
                    // ~/XT-MVC-SKIN-Virtual-PATH/Area/Views/Controller/Action.aspx
                    actionVirutalPath = "~/" + MvcVars.SKIN_VIRTUAL_PATH_DIRECTORY + "/" + MvcVars.AREAS_DIRECTORY + "/" + areaName + "/" + MvcVars.VIEWS_DIRECTORY + "/" + controllerName + "/" + viewName + ".aspx";
                }
                else // 构造非区域虚路径
                {
                    // ~/XT-MVC-SKIN-Virtual-PATH/Views/Controller/Action.aspx
                    actionVirutalPath = "~/" + MvcVars.SKIN_VIRTUAL_PATH_DIRECTORY + "/" + MvcVars.VIEWS_DIRECTORY + "/" + controllerName + "/" + viewName + ".aspx";
                }
            }
            else
            {
                // 构造区域虚路径
                if (!string.IsNullOrEmpty(areaName) && string.Compare(areaName, MvcVars.DEFAULT_AREA_NAME) != 0)
                {
                    actionVirutalPath = "~/" + MvcVars.AREAS_DIRECTORY + "/" + areaName + "/" + MvcVars.VIEWS_DIRECTORY + "/" + controllerName + "/" + viewName + ".aspx";
                }
                else // 构造非区域虚路径
                {
                    actionVirutalPath = "~/" + MvcVars.VIEWS_DIRECTORY + "/" + controllerName + "/" + viewName + ".aspx";                    
                }
            }

            return actionVirutalPath;
        }
        
        #region Private Method

        /// <summary>
        /// 返回 System.Web.HttpWorkerRequest 实例。
        /// 该对象的实例包含了当前 System.Web.HttpContext.Request 的原始信息
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private HttpWorkerRequest GetWorkerRequest(HttpContext context)
        {
            // HttpContext implements IServiceProvider, and asking it for HttpWorkerRequest returns
            // the worker request behind this request. Its GetQueryString gives the query text as
            // received, without the leading question mark.
            IServiceProvider httpContext = context as IServiceProvider;

            HttpWorkerRequest workerRequest = httpContext.GetService(typeof(HttpWorkerRequest)) as HttpWorkerRequest;

            return workerRequest;
        }

        /// <summary>
        /// 注射一个新的值到 System.Web.HttpRequest 实例的内部受保护属性 queryStringText 中
        /// </summary>
        /// <param name="context"></param>
        /// <param name="queryString"></param>
        private void InjectQueryString(HttpContext context, string queryString)
        {
            Type httpRequestType = typeof(HttpRequest);

            // Sets the non-public QueryStringText through reflection; Mono's HttpRequest names the
            // same property QueryStringRaw, and setting it re-parses Request.QueryString.
            PropertyInfo queryStringTextProperty = httpRequestType.GetProperty("QueryStringText", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty);
            queryStringTextProperty = queryStringTextProperty ?? httpRequestType.GetProperty("QueryStringRaw", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty);
            queryStringTextProperty.SetValue(context.Request, queryString, null);
        }

        #endregion
    }
}
