/*
 * Contract for an area that exposes a read-only name, a settable list of route names and a
 * route-registration call.
 */
using System.Collections.Generic;
using System.Web.Routing;

namespace CALVOVIA.MVC
{
    /// <summary>
    /// 区域接口
    /// </summary>
    public interface IAreaRegistration
    {
        string AreaName { get; }
        List<string> RouteNameList { get; set; }
        void RegisterRoutes();
    }
}
