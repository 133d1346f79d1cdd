/*
 * Caches navigation menus as a dictionary from position to top-level menus. It is loaded lazily on
 * the first read of AllNavMenuDic and rebuilt by ReloadNavMenu. Each top-level menu gets, in
 * ChildMenuList, the menus that name it as parent, which gives one level of nesting.
 */
using System.Collections.Generic;
using Gallery.Contract;
using Gallery.Entity;

namespace Gallery.CL
{
  public class NavigationCM
  {
    private static Dictionary<NavMenuPosition, List<NavMenu>> _allNavMenuDic;
    /// <summary>
    /// 所有的导航菜单的列表
    /// </summary>
    public static Dictionary<NavMenuPosition, List<NavMenu>> AllNavMenuDic
    {
      get
      {
        if (_allNavMenuDic == null)
          ReloadNavMenu();
        return _allNavMenuDic;
      }
      set { _allNavMenuDic = value; }
    }

    /// <summary>
    /// 重新获取所有导航
    /// </summary>
    public static void ReloadNavMenu()
    {
      var navigationDao = DaoFactory.NavigationDao;
      var allNavMenuList = navigationDao.GetAllNavMenuList();

      //先建好新的字典再替换，读取者不会看到未填完的字典
      var allNavMenuDic = new Dictionary<NavMenuPosition, List<NavMenu>>();

      foreach (var navMenu in allNavMenuList)
      {
        //如果是顶级菜单
        if (navMenu.ParentMenuId <= 0)
        {
          // Only menus with ParentMenuId zero or below become dictionary entries. A menu whose
          // parent is itself a child is attached nowhere, and a position with no top-level menu
          // gets no key.
          navMenu.ChildMenuList = new List<NavMenu>();
          foreach (var childNavMenu in allNavMenuList)
          {
            if (childNavMenu.ParentMenuId == navMenu.MenuId)
              navMenu.ChildMenuList.Add(childNavMenu);
          }

          if (allNavMenuDic.ContainsKey(navMenu.Position))
            allNavMenuDic[navMenu.Position].Add(navMenu);
          else
          {
            var tmpNewList = new List<NavMenu> {navMenu};
            allNavMenuDic.Add(navMenu.Position, tmpNewList);
          }
        }
      }

      AllNavMenuDic = allNavMenuDic;
    }
  }
}
