/*
 * Reads application-wide values from appSettings once, in the static constructor, and falls back
 * to a default when a key is missing. It also fills the thumbnail and avatar size lists, each size
 * being a two-element array.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;

namespace Gallery.Common
{
  public class Vars
  {
    static Vars()
    {
      AUTH_ADMIN_COOKIE_KEY = ConfigurationManager.AppSettings["AuthAdminCookieKey"];
      if (string.IsNullOrEmpty(AUTH_ADMIN_COOKIE_KEY))
        AUTH_ADMIN_COOKIE_KEY = "GALLERY_ADMIN";

      DES_CRYPTO_KEY = ConfigurationManager.AppSettings["DESCryptoKey"];
      // The key and the IV are generated separately, so each gets its own random value when it is
      // unset.
      if (string.IsNullOrEmpty(DES_CRYPTO_KEY))
        DES_CRYPTO_KEY = CreateRandomCryptoText();

      DES_CRYPTO_IV = ConfigurationManager.AppSettings["DESCryptoIV"];
      if (string.IsNullOrEmpty(DES_CRYPTO_IV))
        DES_CRYPTO_IV = CreateRandomCryptoText();

      URL_SUFFIX = ConfigurationManager.AppSettings["UrlSuffix"];
      // Only a missing UrlSuffix falls back to .aspx; an empty configured value is kept as an
      // empty suffix. The cookie key, DES key and IV instead fall back when their value is empty
      // too.
      if (URL_SUFFIX == null)
        URL_SUFFIX = ".aspx";

      //生成的缩略图尺寸列表
      THUMB_SIZE_LIST = new List<int[]>();
      THUMB_SIZE_LIST.Add(new []{100,100});
      THUMB_SIZE_LIST.Add(new []{200,200});

      //生成用户头像尺寸列表
      AVATAR_SIZE_LIST = new List<int[]>();
      AVATAR_SIZE_LIST.Add(new []{120,120});
      AVATAR_SIZE_LIST.Add(new []{64,64});
      AVATAR_SIZE_LIST.Add(new []{48,48});
      AVATAR_SIZE_LIST.Add(new []{32,32});
    }

    #region Profile相关

    #region Auth

    /// <summary>
    /// Admin的Cookie键
    /// </summary>
    public static string AUTH_ADMIN_COOKIE_KEY { get; private set; }

    #endregion

    #endregion

    #region Cryptograph

    /// <summary>
    /// DES 加密和解密密钥
    /// </summary>
    public static string DES_CRYPTO_KEY { get; private set; }

    /// <summary>
    /// DES 加密和解密向量
    /// </summary>
    public static string DES_CRYPTO_IV { get; private set; }

    /// <summary>
    /// 未配置密钥或向量时，每次启动随机生成 8 个 ASCII 字符
    /// </summary>
    private static string CreateRandomCryptoText()
    {
      // Six random bytes are 48 bits, which Base64 encodes as exactly eight characters with no
      // padding.
      var data = new byte[6];
      using (var rng = new RNGCryptoServiceProvider())
        rng.GetBytes(data);
      return System.Convert.ToBase64String(data);
    }

    #endregion

    #region Url

    public static string URL_SUFFIX { get; private set; }

    #endregion

    /// <summary>
    /// 缩略图尺寸列表
    /// </summary>
    public static List<int[]> THUMB_SIZE_LIST { get; private set; }

    /// <summary>
    /// 用户头像尺寸列表 
    /// </summary>
    public static List<int[]> AVATAR_SIZE_LIST { get; private set; }
  }
}
