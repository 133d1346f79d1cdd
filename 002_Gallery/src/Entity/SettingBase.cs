/*
 * Empty serializable base shared by Manager, PluginSetting, ProfileSetting and SpaceSetting.
 */
using System;

namespace Gallery.Entity
{
    [Serializable]
    public class SettingBase
    {
    }
}
