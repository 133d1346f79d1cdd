/*
 * Validates and writes navigation menus through INavigationDao, then reloads the NavigationCM
 * cache so that reads see the change. Add and update return 0 when validation fails, and the
 * reason is left in InfoPot.
 */
using System.Text.RegularExpressions;
using Gallery.CL;
using Gallery.Contract;
using Gallery.Entity;
using Gallery.Model;
using CALVOVIA.Model;

namespace Gallery.BLL
{
  public class NavigationBo : BoBase<NavigationBo>
  {
    #region Private field
    private INavigationDao _navigationDao = DaoFactory.NavigationDao;
    #endregion

    #region Public method
    /// <summary>
    /// 添加导航菜单
    /// </summary>
    /// <returns>菜单Id，失败时为 0</returns>
    public int AddNavMenu(NavMenu navMenu)
    {
      if (!CheckNavMenu(navMenu))
        return 0;

      var menuId = _navigationDao.AddNavMenu(navMenu);
      // Writes the new Id back so the caller's object matches the stored row.
      navMenu.MenuId = menuId;
      NavigationCM.ReloadNavMenu();
      return menuId;
    }

    /// <summary>
    /// 修改导航菜单
    /// </summary>
    /// <returns>菜单Id，失败时为 0</returns>
    public int UpdateNavMenu(NavMenu navMenu)
    {
      if (!CheckNavMenu(navMenu))
        return 0;

      var menuId = _navigationDao.UpdateNavMenu(navMenu);
      NavigationCM.ReloadNavMenu();
      return menuId;
    }

    /// <summary>
    /// 删除导航菜单，其子菜单成为顶级菜单
    /// </summary>
    public bool DeleteNavMenu(int menuId)
    {
      // The cache is reloaded whether or not the delete succeeded.
      var isSuccess = _navigationDao.DeleteNavMenu(menuId);
      NavigationCM.ReloadNavMenu();
      return isSuccess;
    }
    #endregion

    #region Private method
    /// <summary>
    /// 名称和链接不能为空，链接须是 http(s) 地址或以 "/" 开头的站内地址
    /// </summary>
    private bool CheckNavMenu(NavMenu navMenu)
    {
      if (string.IsNullOrEmpty(navMenu.Name))
      {
        this.InfoPot.Throw<EmptyNameError>();
        return false;
      }
      if (string.IsNullOrEmpty(navMenu.Link))
      {
        this.InfoPot.Throw<EmptyLinkError>();
        return false;
      }
      if (!Regex.IsMatch(navMenu.Link, @"^(https?://[^\s/]+|/)\S*$", RegexOptions.IgnoreCase))
      {
        this.InfoPot.Throw<IllegalUrlFormatError>();
        return false;
      }
      return true;
    }
    #endregion
  }
}
