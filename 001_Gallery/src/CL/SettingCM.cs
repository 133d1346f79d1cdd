/*
 * Holds four settings objects read through the setting DAO, loading all of them when the class is
 * first used. Each Reload method can be called on its own to refresh one setting after it changes.
 */
using Gallery.Contract;
using Gallery.Entity;

namespace Gallery.CL
{
  public class SettingCM
  {
    static SettingCM()
    {
      ReloadManager();
      ReloadSpaceSetting();
      ReloadPluginSetting();
      ReloadProfileSetting();
    }

    /// <summary>
    /// 管理员设置
    /// </summary>
    public static Manager AdminSetting { get; private set; }

    /// <summary>
    /// 空间设置
    /// </summary>
    public static SpaceSetting SpaceSetting { get; private set; }

    /// <summary>
    /// 插件设置
    /// </summary>
    public static PluginSetting PluginSetting { get; private set; }

    /// <summary>
    /// 用户档案设置
    /// </summary>
    public static ProfileSetting ProfileSetting { get; private set; }

    public static void ReloadManager()
    {
      var settingDao = DaoFactory.SettingDao;

      AdminSetting = settingDao.GetSetting<Manager>();
      // When no stored setting is found, a new default Manager takes its place, so readers get an
      // object after the reload. The other three reload methods follow the same rule.
      if (AdminSetting == null)
        AdminSetting = new Manager();
    }

    /// <summary>
    /// 重加载空间设置
    /// </summary>
    public static void ReloadSpaceSetting()
    {
      var settingDao = DaoFactory.SettingDao;

      SpaceSetting = settingDao.GetSetting<SpaceSetting>();
      if (SpaceSetting == null)
        SpaceSetting = new SpaceSetting();
    }

    /// <summary>
    /// 重载插件设置
    /// </summary>
    public static void ReloadPluginSetting()
    {
      var settingDao = DaoFactory.SettingDao;

      PluginSetting = settingDao.GetSetting<PluginSetting>();
      if (PluginSetting == null)
        PluginSetting = new PluginSetting();
    }

    public static void ReloadProfileSetting()
    {
      var settingDao = DaoFactory.SettingDao;

      ProfileSetting = settingDao.GetSetting<ProfileSetting>();
      if (ProfileSetting == null)
        ProfileSetting = new ProfileSetting();
    }
  }
}
