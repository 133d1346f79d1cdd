/*
 * Storage for navigation menus; NavigationBo puts the Id returned by AddNavMenu back on the menu
 * and reloads its cache after each write.
 */
using System.Collections.Generic;
using Gallery.Entity;

namespace Gallery.Contract
{
    /// <summary>
    /// 导航菜单访问接口
    /// </summary>
    public interface INavigationDao
    {
        int AddNavMenu(NavMenu menu);

        int UpdateNavMenu(NavMenu menu);

        bool DeleteNavMenu(int menuId);

        NavMenu GetNavMenu(int menuId);

        List<NavMenu> GetAllNavMenuList();
    }
}
