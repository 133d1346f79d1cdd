using System;

namespace Gallery.Common
{
  /// <summary>
  /// 程序的信息
  /// </summary>
  public sealed class AppInfo
  {
    /// <summary>
    /// Product details are fixed once per AppDomain; only Database has a public setter and stays
    /// null until assigned.
    /// </summary>
    static AppInfo()
    {
      AppName = "XT-Space";
      Version = "0.68";
      Edition = "Alpha";
      Build = "20150411";
      Team = "WelmeZo Technology";
      Copyright = "2015 WelmeZo Technology";
      Link = "http://www.space-app.example/";
    }

    /// <summary>
    /// 产品名称
    /// </summary>
    public static string AppName { get; private set; }

    /// <summary>
    /// 产品版本号
    /// </summary>
    public static string Version { get; private set; }

    /// <summary>
    /// 产品版本
    /// </summary>
    public static string Edition { get; private set; }

    /// <summary>
    /// 构建时间
    /// </summary>
    public static string Build { get; private set; }

    /// <summary>
    /// 所属团队名称
    /// </summary>
    public static string Team { get; private set; }

    /// <summary>
    /// 版权
    /// </summary>
    public static string Copyright { get; private set; }

    /// <summary>
    /// 产品链接
    /// </summary>
    public static string Link { get; private set; }

    /// <summary>
    /// 当前连接的数据库版本
    /// </summary>
    public static string Database { get; set; }
  }
}
