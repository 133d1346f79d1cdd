/*
 * Manages the single administrator held in SettingCM.AdminSetting: login, logout, finding the
 * logged-in admin and saving new credentials. Login writes an HttpOnly cookie holding the
 * DES-encrypted text "account\nhash". On each request, GetLoginAdmin rebuilds that text from the
 * current setting and compares, so no session is stored. A cookie therefore works only while the
 * stored account and hash stay unchanged. Failures go to InfoPot as errors, with a false or null
 * return.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Gallery.CL;
using Gallery.Common;
using Gallery.Contract;
using Gallery.Entity;
using Gallery.Model;
using CALVOVIA.Model;
using CALVOVIA.Utilities;

namespace Gallery.BLL
{
  /// <summary>
  /// 管理员：登录状态保存在以 DES 加密的 Cookie 中，密码以 MD5 保存
  /// </summary>
  public class AdminBo : BoBase<AdminBo>
  {
    #region Private field
    private ISettingDao _settingDao = DaoFactory.SettingDao;
    #endregion

    #region Public method
    /// <summary>
    /// 登录，成功时写入登录 Cookie
    /// </summary>
    public bool Login(string account, string password, HttpContext context)
    {
      // An empty account or password is rejected before any lookup, with IncorrectPassportError
      // rather than the wrong-account or wrong-password errors below.
      if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
      {
        this.InfoPot.Throw<IncorrectPassportError>();
        return false;
      }

      var admin = SettingCM.AdminSetting;
      if (!string.Equals(account, admin.Account, StringComparison.OrdinalIgnoreCase))
      {
        this.InfoPot.Throw<NotExistsAccountError>();
        return false;
      }
      // The stored Password is already a hash, so the input is hashed the same way and compared as
      // exact strings.
      if (ComputePasswordCode(password) != admin.Password)
      {
        this.InfoPot.Throw<IncorrectPasswordError>();
        return false;
      }

      // Uses the stored account spelling, so a login typed in another letter case still matches in
      // GetLoginAdmin; with no Expires set it is a session cookie.
      var cookie = new HttpCookie(Vars.AUTH_ADMIN_COOKIE_KEY, Encrypt(admin.Account + "\n" + admin.Password));
      cookie.HttpOnly = true;
      context.Response.Cookies.Set(cookie);
      return true;
    }

    /// <summary>
    /// 登出，使登录 Cookie 过期
    /// </summary>
    public void Logout(HttpContext context)
    {
      var cookie = new HttpCookie(Vars.AUTH_ADMIN_COOKIE_KEY, string.Empty);
      // A past expiry makes the browser discard the cookie; if the cookie is still sent, its empty
      // value makes GetLoginAdmin return null.
      cookie.Expires = DateTime.Now.AddDays(-1);
      context.Response.Cookies.Set(cookie);
    }

    /// <summary>
    /// 当前登录的管理员，未登录时为 null
    /// </summary>
    public Manager GetLoginAdmin(HttpContext context)
    {
      var cookie = context.Request.Cookies[Vars.AUTH_ADMIN_COOKIE_KEY];
      if (cookie == null || string.IsNullOrEmpty(cookie.Value))
        return null;

      var admin = SettingCM.AdminSetting;
      try
      {
        // Bad base64 or bad DES padding throw here and are caught below, so a malformed cookie
        // reads as logged out.
        if (Decrypt(cookie.Value) == admin.Account + "\n" + admin.Password)
          return admin;
      }
      catch (Exception)
      {
        // 无法解密的 Cookie 视为未登录
      }
      return null;
    }

    /// <summary>
    /// 保存账号；账号或密码留空时保持原值
    /// </summary>
    public bool SaveAccount(Manager info)
    {
      var admin = SettingCM.AdminSetting;
      var manager = new Manager();
      manager.Account = string.IsNullOrEmpty(info.Account) ? admin.Account : info.Account;
      // A new password is hashed before saving; a kept old value is already hashed and is stored
      // as is.
      manager.Password = string.IsNullOrEmpty(info.Password) ? admin.Password : ComputePasswordCode(info.Password);
      manager.ShowName = info.ShowName;

      var isSuccess = _settingDao.SaveSetting(manager);
      if (isSuccess)
        SettingCM.ReloadManager();
      return isSuccess;
    }
    #endregion

    #region Private method
    private static string ComputePasswordCode(string password)
    {
      using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(password)))
        return IOHelper.ComputeFileMD5Code(stream);
    }

    private static DESCryptoServiceProvider CreateDes()
    {
      var des = new DESCryptoServiceProvider();
      des.Key = Encoding.ASCII.GetBytes(Vars.DES_CRYPTO_KEY);
      des.IV = Encoding.ASCII.GetBytes(Vars.DES_CRYPTO_IV);
      return des;
    }

    private static string Encrypt(string text)
    {
      using (var des = CreateDes())
      using (var encryptor = des.CreateEncryptor())
      {
        var data = Encoding.UTF8.GetBytes(text);
        return HttpServerUtility.UrlTokenEncode(encryptor.TransformFinalBlock(data, 0, data.Length));
      }
    }

    private static string Decrypt(string text)
    {
      using (var des = CreateDes())
      using (var decryptor = des.CreateDecryptor())
      {
        var data = HttpServerUtility.UrlTokenDecode(text);
        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
      }
    }
    #endregion
  }
}
