namespace CALVOVIA.MVC
{
    /// <summary>
    /// 变量池
    /// </summary>
    public class MvcVars
    {
        /// <summary>
        /// 默认区域名称
        /// </summary>
        public const string DEFAULT_AREA_NAME = "xt-mvc-area";

        /// <summary>
        /// 区域名称的标识
        /// </summary>
        public const string AREA_NAME_TOKEN_KEY = "xt-mvc-area-token";

        /// <summary>
        /// 区域 路由关键字
        /// </summary>
        public const string AREA_KEY = "area";

        /// <summary>
        /// 控制器 路由关键字
        /// </summary>
        public const string CONTROLLER_KEY = "controller";

        /// <summary>
        /// 方法 路由关键字
        /// </summary>
        public const string ACTION_KEY = "action";

        /// <summary>
        /// 控制器的上下文变量存储名称
        /// </summary>
        public const string CONTROLLER_CIKEY = "xt-mvc-controller";

        /// <summary>
        /// 方法的上下文变量存储名称
        /// </summary>
        public const string ACTION_CIKEY = "xt-mvc-action";

        /// <summary>
        /// Areas 单词
        /// </summary>
        public const string AREAS_DIRECTORY = "Areas";

        /// <summary>
        /// Views 单词
        /// </summary>
        public const string VIEWS_DIRECTORY = "Views";

        /// <summary>
        /// 用于构造虚路径的目录名称（用于输出原始数据，如 HTML、JSON、XML）
        /// </summary>
        public const string HANDLER_VIRTUAL_PATH_DIRECTORY = "XT-MVC-Virtual-Handlers";

        /// <summary>
        /// 用于构造虚路径的目录名称（用于输出和 HTML、JSON、XML 类似的页面，更强大，但不如前者轻量）
        /// </summary>
        public const string SKIN_VIRTUAL_PATH_DIRECTORY = "XT-MVC-SKIN-Virtual-PATH";

        /// <summary>
        /// 视图上下文的变量存储名称
        /// </summary>
        public const string VIEW_DATA_CIKEY = "xt-mvc-view-data";
    }
}
