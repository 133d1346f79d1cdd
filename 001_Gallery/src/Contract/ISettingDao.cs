/*
 * Reads and saves one settings object per SettingBase subtype, chosen by the type argument.
 */
using Gallery.Entity;

namespace Gallery.Contract
{
    /// <summary>
    /// 设置访问接口
    /// </summary>
    public interface ISettingDao
    {
        T GetSetting<T>() where T : SettingBase, new();

        bool SaveSetting<T>(T settingObj) where T : SettingBase, new();
    }
}
