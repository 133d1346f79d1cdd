/*
 * Sets up the framework and wraps the route table. Register installs MvcVirtualPathProvider once
 * per application domain, then scans every assembly from BuildManager.GetReferencedAssemblies
 * three times: first for area registrations, which add their routes and are keyed by AreaName;
 * then for concrete ControllerBase types, each created once and filed by area and controller name;
 * and last for template parsers, keyed by parser name. Areas must be scanned first, because a
 * controller keeps its area name only if that name is already registered. MvcRouteHandler,
 * MvcVirtualPathProvider and MvcVirtualFile later read these static containers and UseSkinEngine.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using CALVOVIA.MVC.SkinEngine;
using CALVOVIA.Routing;
using CALVOVIA.Utilities;

namespace CALVOVIA.MVC
{
    /// <summary>
    /// 简化 Mvc 框架
    /// </summary>
    public class MvcRegistration
    {
        #region Public size methods

        /// <summary>
        /// 执行 Mvc 注册
        /// </summary>
        public static void Register()
        {
            // Defaults to the skin engine, so view paths go through the skin virtual directory.
            Register(true);
        }

        /// <summary>
        /// 执行 Mvc 注册
        /// </summary>
        public static void Register(bool useSkinEngine)
        {
            // Set on every call, so a later call with a different flag changes how
            // MvcRouteHandler.GetVirtualPath builds view paths.
            UseSkinEngine = useSkinEngine;

            // 必须保证绝对是第一次运行
            if (!_isRegisterMvcVirtualPathProvider)
            {
                // The provider is installed at most once, even across repeated or concurrent
                // calls. The flag is tested again inside the lock because another thread may have
                // installed the provider while this one waited.
                lock (_mvcVirtualPathProviderRegisterLocker)
                {
                    if (!_isRegisterMvcVirtualPathProvider)
                    {
                        HostingEnvironment.RegisterVirtualPathProvider(new MvcVirtualPathProvider());
                        _isRegisterMvcVirtualPathProvider = true;
                    }
                }
            }

            // 初始化容器
            lock (_mvcContainerLocker)
            {
                // 初始化区域注册器容器
                AreaRegistrationContainer = new Dictionary<string, IAreaRegistration>();

                // Each call assigns fresh dictionaries, so calling Register again rebuilds every
                // container from scratch and runs each area's RegisterRoutes again.
                foreach (Assembly referencedAssembly in BuildManager.GetReferencedAssemblies())
                {
                    Type[] assemblyTypes = referencedAssembly.GetTypes();

                    foreach (Type assemblyType in assemblyTypes)
                    {
                        // Matching classes are built through their parameterless constructor;
                        // without one, Activator.CreateInstance throws and Register stops.
                        if (assemblyType.IsClass && typeof(IAreaRegistration).IsAssignableFrom(assemblyType))
                        {
                            // 实例化注册器对象
                            IAreaRegistration areaRegistration = Activator.CreateInstance(assemblyType) as IAreaRegistration;

                            if (areaRegistration != null)
                            {
                                // 向路由表中插入记录                                
                                areaRegistration.RegisterRoutes();

                                string areaName = areaRegistration.AreaName;

                                // Keys compare case-sensitively. Two registrations that report the
                                // same AreaName make Add throw, whereas duplicate controllers
                                // below are skipped.
                                AreaRegistrationContainer.Add(areaName, areaRegistration);
                            }
                        }
                    }
                }

                // 初始化控制器容器
                ControllerContainer = new Dictionary<string, Dictionary<string, ControllerBase>>();
                
                foreach (Assembly referencedAssembly in BuildManager.GetReferencedAssemblies())
                {
                    Type[] assemblyTypes = referencedAssembly.GetTypes();

                    foreach (Type assemblyType in assemblyTypes)
                    {
                        if (!assemblyType.IsAbstract && typeof(ControllerBase).IsAssignableFrom(assemblyType))
                        {
                            string controllerFullName = assemblyType.FullName;

                            // For MyApp.BlogArea.PostController the sections are MyApp, BlogArea
                            // and PostController, so lastDotSectionIndex is 3, the controller name
                            // is Post and the candidate area is Blog.
                            string[] controllerDotSections = controllerFullName.Split('.');

                            int lastDotSectionIndex = controllerDotSections.Length;

                            string areaName = null;

                            string controllerName = null;

                            string lastDotSection = controllerDotSections[lastDotSectionIndex - 1];

                            // 如果最后一个 Section 不以 Controller 结尾，则认定为非 Mvc.Controller 类的合法 FullName

                            if (lastDotSection.EndsWithIgnoreCase("Controller"))
                            {
                                // 获取 Controller 的名称
                                controllerName = lastDotSection.Substring(0, lastDotSection.LastIndexOf("Controller", StringComparison.OrdinalIgnoreCase));
                            }
                            else
                            {
                                // Without the suffix the class name is used whole, so a class
                                // named Home gets the same key as HomeController.
                                controllerName = lastDotSection;
                            }

                            if (lastDotSectionIndex >= 2)
                            {
                                // 获取倒数第二位

                                string penultimateDotSection = controllerDotSections[lastDotSectionIndex - 2];

                                // The suffix is cut at the last case-sensitive occurrence of Area.
                                if (penultimateDotSection.EndsWithIgnoreCase("Area") && penultimateDotSection.LastIndexOf("Area") >= 0)
                                {
                                    areaName = penultimateDotSection.Substring(0, penultimateDotSection.LastIndexOf("Area"));
                                }
                                else
                                {
                                    areaName = penultimateDotSection;
                                }

                                // 如果这两位都不符合 Mvc.Controller 类的合法 FullName，就认定为非  Mvc.Controller 类的合法 FullName

                                if (!AreaRegistrationContainer.ContainsKey(areaName))
                                {
                                    // A namespace section that names no registered area falls back
                                    // to the default area. For example, Controllers in
                                    // MyApp.Controllers.HomeController goes there, and the default
                                    // area is the one MvcRouteHandler searches when a route has no
                                    // area value.
                                    areaName = MvcVars.DEFAULT_AREA_NAME;
                                }
                            }
                            else
                            {
                                areaName = MvcVars.DEFAULT_AREA_NAME;
                            }

                            // 实例化控制器对象
                            ControllerBase controller = Activator.CreateInstance(assemblyType) as ControllerBase;

                            // One instance per controller type is created here and kept in the
                            // container. Every request routed to that controller therefore uses
                            // the same object, including its Helper field.
                            if (controller != null)
                            {                                
                                if (!ControllerContainer.ContainsKey(areaName))
                                {
                                    Dictionary<string, ControllerBase> controllerDict = new Dictionary<string, ControllerBase>();
                                    controllerDict.Add(controllerName, controller);
                                    ControllerContainer.Add(areaName, controllerDict);
                                }
                                else if(!ControllerContainer[areaName].ContainsKey(controllerName))
                                {
                                    // When two types map to the same area and controller name, the
                                    // first one scanned keeps the slot and the later one is
                                    // skipped.
                                    ControllerContainer[areaName].Add(controllerName, controller);
                                }
                            }
                        }
                    }
                }
            }

            // 初始化模板解析器容器

            lock (_templateParserContainerLocker)
            {
                // MvcVirtualFile runs skin templates through these parsers one after another, in
                // this dictionary's enumeration order.
                TemplateParserContainer = new Dictionary<string, ITemplateParser>();

                foreach (Assembly referencedAssembly in BuildManager.GetReferencedAssemblies())
                {
                    Type[] assemblyTypes = referencedAssembly.GetTypes();

                    foreach (Type assemblyType in assemblyTypes)
                    {
                        if (assemblyType.IsClass && typeof(ITemplateParser).IsAssignableFrom(assemblyType))
                        {
                            // 实例化注册器对象
                            ITemplateParser templateParser = Activator.CreateInstance(assemblyType) as ITemplateParser;

                            if (templateParser != null)
                            {
                                string templateParserName = templateParser.GetParserName();

                                // A parser whose name is already taken is ignored.
                                if (!TemplateParserContainer.ContainsKey(templateParserName))
                                {
                                    TemplateParserContainer.Add(templateParserName, templateParser);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes the request to Router.Run. Register must already have run, because
        /// MvcRouteHandler reads the containers that it fills.
        /// </summary>
        public static void Run(HttpContext httpContext)
        {
            CALVOVIA.Routing.Router.Run(httpContext);           
        }

        public static void IgnorePostfix(string postfix)
        {
            Router.IgnorePostfix(postfix);
        }

        public static void IgnoreCatalog(string catalog)
        {
            Router.IgnoreCatalog(catalog);
        }

        /// <summary>
        /// Each MapRoute overload adds a Route under routeName with the given url and any defaults,
        /// constraints and data tokens. It attaches a new MvcRouteHandler unless the last overload
        /// supplies one.
        /// </summary>
        public static void MapRoute(string routeName, string url)
        {
            CALVOVIA.Routing.Router.Routes.Add(routeName, new Route(url, null, null, null, new MvcRouteHandler()));
        }

        public static void MapRoute(string routeName, string url, RouteValueDictionary defaults)
        {
            CALVOVIA.Routing.Router.Routes.Add(routeName, new Route(url, defaults, null, null, new MvcRouteHandler()));
        }

        public static void MapRoute(string routeName, string url, RouteValueDictionary defaults, RouteValueDictionary constraints)
        {
            CALVOVIA.Routing.Router.Routes.Add(routeName, new Route(url, defaults, constraints, null, new MvcRouteHandler()));
        }

        public static void MapRoute(string routeName, string url, RouteValueDictionary defaults, RouteValueDictionary constraints, RouteValueDictionary dataTokens)
        {
            CALVOVIA.Routing.Router.Routes.Add(routeName, new Route(url, defaults, constraints, dataTokens, new MvcRouteHandler()));
        }

        /// <summary>
        /// Lets a subclass of MvcRouteHandler, which can override InitControllerData and
        /// GetVirtualPath, handle this route.
        /// </summary>
        public static void MapRoute(string routeName, string url, RouteValueDictionary defaults, RouteValueDictionary constraints, RouteValueDictionary dataTokens, MvcRouteHandler mvcRouteHandler)
        {
            CALVOVIA.Routing.Router.Routes.Add(routeName, new Route(url, defaults, constraints, dataTokens, mvcRouteHandler));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 判断是否使用 SkinEngine 做为 Mvc 视图展示引擎
        /// </summary>
        public static bool UseSkinEngine
        {
            get;
            private set;
        }

        /// <summary>
        /// 获得 区域注册器容器
        /// </summary>
        public static Dictionary<string, IAreaRegistration> AreaRegistrationContainer
        {
            get;
            private set;
        }

        /// <summary>
        /// 获得 Mvc 控制器容器
        /// </summary>
        public static Dictionary<string, Dictionary<string, ControllerBase>> ControllerContainer
        {
            // The outer key is the area name, or MvcVars.DEFAULT_AREA_NAME for controllers outside
            // a registered area. The inner key is the controller name with any Controller suffix
            // removed.
            get;
            private set;
        }

        /// <summary>
        /// 获得 Tempale 公共模板解析器容器
        /// </summary>
        public static Dictionary<string, ITemplateParser> TemplateParserContainer
        {
            get;
            private set;
        }

        #endregion

        #region Private Static Fields

        /// <summary>
        /// These locks are taken only inside Register, one per container.
        /// </summary>
        private static object _mvcContainerLocker = new object();

        private static object _templateParserContainerLocker = new object();

        private static object _mvcVirtualPathProviderRegisterLocker = new object();

        private static bool _isRegisterMvcVirtualPathProvider = false;

        #endregion
    }
}
