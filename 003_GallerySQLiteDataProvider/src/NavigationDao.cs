/*
 * Reads and writes navigation menu rows in the SQLite NavMenu table. Each method opens and
 * disposes its own SQLiteQuery and binds values as named parameters. Database exceptions are not
 * caught here and reach the caller. Menus link to a parent through ParentMenuId, and DeleteNavMenu
 * keeps that link pointing at existing rows when a parent is removed.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data;
using Gallery.Entity;
using Gallery.Contract;
using CALVOVIA.DataAccess;

namespace Gallery.SQLiteDataProvider
{
  public class NavigationDao : INavigationDao
  {
    /// <summary>
    /// 将指定导航菜单实体插入导航菜单表。
    /// </summary>
    /// <param name="menu">导航菜单实体</param>
    /// <returns>
    /// 如果顺利插入则返回插入行的自动增量值，否则返回 0
    /// </returns>
    public int AddNavMenu(NavMenu menu)
    {
      int result = 0;

      // The trailing SELECT returns the rowid of the inserted row, which is handed back as the new
      // menu's id.
      string sql = @"
INSERT INTO [NavMenu]([Name], [Title], [Link], [ParentMenuId], [Position], [SortOrder]) VALUES(@Name, @Title, @Link, @ParentMenuId, @Position, @SortOrder);
SELECT last_insert_rowid();
";

      using (SQLiteQuery xq = new SQLiteQuery())
      {
        xq.CreateParameter<string>("@Name", menu.Name, DbType.String);
        xq.CreateParameter<string>("@Title", menu.Title, DbType.String);
        xq.CreateParameter<string>("@Link", menu.Link, DbType.String);
        xq.CreateParameter<int>("@ParentMenuId", menu.ParentMenuId, DbType.Int32);
        // Position is stored as its byte value; UpdateNavMenu binds it the same way, so both
        // writes agree.
        xq.CreateParameter<byte>("@Position", (byte)menu.Position, DbType.Byte);
        xq.CreateParameter<int>("@SortOrder", menu.SortOrder, DbType.Int32);

        result = xq.ExecuteScalar<int>(sql);
      }

      return result;
    }

    /// <summary>
    /// 修改指定导航菜单实体。
    /// </summary>
    /// <param name="menu">导航菜单实体</param>
    /// <returns>
    /// 如果修改成功则返回修改的菜单 ID，否则返回 0。
    /// </returns>
    public int UpdateNavMenu(NavMenu menu)
    {
      int result = 0;

      string sql = "UPDATE [NavMenu] SET [Name] = @Name, [Title] = @Title, [Link] = @Link, [ParentMenuId] = @ParentMenuId, [Position] = @Position, [SortOrder] = @SortOrder WHERE [MenuId] = @MenuId";

      using (SQLiteQuery xq = new SQLiteQuery())
      {
        xq.CreateParameter<string>("@Name", menu.Name, DbType.String);
        xq.CreateParameter<string>("@Title", menu.Title, DbType.String);
        xq.CreateParameter<string>("@Link", menu.Link, DbType.String);
        xq.CreateParameter<int>("@ParentMenuId", menu.ParentMenuId, DbType.Int32);
        xq.CreateParameter<byte>("@Position", (byte)menu.Position, DbType.Byte);
        xq.CreateParameter<int>("@SortOrder", menu.SortOrder, DbType.Int32);
        xq.CreateParameter<int>("@MenuId", menu.MenuId, DbType.Int32);

        result = xq.ExecuteNonQuery(sql);

        // The affected-row count is replaced by the menu id. For example, MenuId 12 matching one
        // row returns 12, while an id that matches no row leaves 0.
        if (result > 0)
          result = menu.MenuId;
      }

      return result;
    }

    /// <summary>
    /// 删除导航菜单
    /// </summary>
    /// <param name="menuId">导航菜单ID</param>
    /// <returns>
    /// 操作成功则返回 true，否则返回 false。
    /// </returns>
    public bool DeleteNavMenu(int menuId)
    {
      bool result = false;

      // After the row is deleted, its direct children get ParentMenuId 0, so none of them points
      // at a missing menu. Deeper descendants keep their own parent, which still exists.
      string sql = @"
DELETE FROM [NavMenu] WHERE [MenuId] = @MenuId;
UPDATE [NavMenu] SET [ParentMenuId] = 0 WHERE [ParentMenuId] = @MenuId;
";

      using (SQLiteQuery xq = new SQLiteQuery())
      {
        xq.CreateParameter<int>("@MenuId", menuId, DbType.Int32);

        result = xq.ExecuteNonQuery(sql) > 0;
      }

      return result;
    }

    /// <summary>
    /// 获取导航菜单
    /// </summary>
    /// <param name="menuId">导航菜单ID</param>
    public NavMenu GetNavMenu(int menuId)
    {
      NavMenu result = null;

      string sql = "SELECT * FROM [NavMenu] WHERE [MenuId] = @MenuId LIMIT 1";

      using (SQLiteQuery xq = new SQLiteQuery())
      {
        xq.CreateParameter<int>("@MenuId", menuId, DbType.Int32);

        using (XSQLiteDbReader reader = xq.ExecuteReader(sql))
        {
          // Next moves to the first row. When nothing matches, result stays null.
          if (reader.Next)
            result = new NavMenu(reader);
        }
      }

      return result;
    }

    /// <summary>
    /// 获取所有导航菜单列表
    /// </summary>
    public List<NavMenu> GetAllNavMenuList()
    {
      // The list starts empty, so a table with no rows yields an empty list rather than null.
      List<NavMenu> result = new List<NavMenu>();

      // This returns one flat list ordered only by SortOrder across all parents. Building a tree
      // from ParentMenuId is left to the caller.
      string sql = "SELECT * FROM [NavMenu] ORDER BY [SortOrder] ASC";

      using (SQLiteQuery xq = new SQLiteQuery())
      {
        using (XSQLiteDbReader reader = xq.ExecuteReader(sql))
        {
          while (reader.Next)
          {
            var menu = new NavMenu(reader);
            result.Add(menu);
          }
        }
      }

      return result;
    }
  }
}
