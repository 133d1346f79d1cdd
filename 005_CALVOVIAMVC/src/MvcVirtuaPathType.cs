namespace CALVOVIA.MVC
{
    /// <summary>
    /// Mvc里的路径类型
    /// </summary>
    public enum MvcVirtuaPathType
    {
        /// <summary>
        /// 普通路径
        /// </summary>
        Normal,
        /// <summary>
        /// 皮肤
        /// </summary>
        Skin,
        /// <summary>
        /// 處理器
        /// </summary>
        Handler
    }
}
