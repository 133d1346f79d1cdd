/*
 * Caches all tags from the tag DAO, loading them when the class is first used; ReloadAllTagList
 * replaces the whole list.
 */
using System.Collections.Generic;
using Gallery.Contract;
using Gallery.Entity;

namespace Gallery.CL
{
  public class TagCM
  {
    static TagCM()
    {
      ReloadAllTagList();
    }
    
    /// <summary>
    /// 所有的标签列表
    /// </summary>
    public static List<Tag> AllTagList { get; private set; }

    /// <summary>
    /// 重新装入所有标签
    /// </summary>
    public static void ReloadAllTagList()
    {
      var tagDao = DaoFactory.TagDao;

      AllTagList = tagDao.GetAllTags();
    }
  }
}
