/*
 * Caches post date archives and the per-month totals derived from them, loading both in the static
 * constructor. ReloadAllArchives and UpdateArchivePostCount share one lock. Each of them
 * recomputes YearMonthArchives from AllArchives after changing it, so the month totals follow the
 * day list.
 */
using System.Collections.Generic;
using Gallery.Common;
using Gallery.Contract;
using Gallery.Entity;

namespace Gallery.CL
{
  public class PostCM
  {
    static object _locker = new object();

    static PostCM()
    {
      ReloadAllArchives();
    }

    /// <summary>
    /// 所有的日期存档列表
    /// </summary>
    public static List<Archive> AllArchives { get; private set; }

    /// <summary>
    /// 年月存档列表
    /// </summary>
    public static Dictionary<string, int> YearMonthArchives { get; private set; }

    /// <summary>
    /// 重新获取所有存档
    /// </summary>
    public static void ReloadAllArchives()
    {
      lock (_locker)
      {
        var postDao = DaoFactory.PostDao;

        AllArchives = postDao.GetAllArchives();

        ReloadYearMonthArchives();
      }
    }

    private static void ReloadYearMonthArchives()
    {
      //先建好新的字典再替换，读取者不会看到未填完的字典
      var yearMonthArchives = new Dictionary<string, int>();
      AllArchives.ForEach(item =>
      {
        // Archives that share a year and month add their PostCount into one entry, keyed by Year,
        // a hyphen and Month joined as text.
        string key = item.Year + "-" + item.Month;
        if (yearMonthArchives.ContainsKey(key))
          yearMonthArchives[key] += item.PostCount;
        else
          yearMonthArchives.Add(key, item.PostCount);
      });
      YearMonthArchives = yearMonthArchives;
    }

    /// <summary>
    /// 更新存档数量
    /// </summary>
    /// <param name="date"></param>
    /// <param name="count"></param>
    public static void UpdateArchivePostCount(System.DateTime date, int count)
    {
      // Only the day part is compared, so a time of day in date does not create a separate
      // archive.
      var dateOnly = date.Date;

      lock (_locker)
      {
        var archive = AllArchives.Find(item => item.Date == dateOnly);

        if(archive != null)
        {
          archive.PostCount += count;
          // For example, an archive at 1 post given count -1 drops to 0 and is removed from the
          // list.
          if(archive.PostCount <= 0)
          {
            var pos = AllArchives.FindIndex(item => item.Date == archive.Date);
            AllArchives.RemoveAt(pos);
          }
        }
        else
        {
          archive = new Archive {Date = dateOnly, PostCount = count};
          AllArchives.Add(archive);
        }

        // Keeps the list newest first, including after a new archive has been added at the end.
        AllArchives.Sort((archive1, archive2) =>
        {
          return (archive1.Date > archive2.Date)
            ? -1
            : ((archive1.Date < archive2.Date) ? 1 : 0);
        });

        ReloadYearMonthArchives();
      }
    }
  }
}
