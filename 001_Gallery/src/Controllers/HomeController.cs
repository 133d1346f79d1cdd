/*
 * Handles admin login and logout requests and answers each one with a PageActionResult serialized
 * as JSON. Both actions pass the current HttpContext to AdminBo. Any exception is logged, and its
 * message is returned with a Failed result.
 */
using System.Web;
using Gallery.BLL;
using CALVOVIA.Context;
using CALVOVIA.Model;
using CALVOVIA.MVC;
using CALVOVIA.Utilities;

namespace Gallery.Controllers
{
  public class HomeController : ControllerBase
  {
    public JsonResult LoginAction()
    {
      var loginName = Request.Form["AccountName"];
      var password = Request.Form["Password"];

      var ret = new PageActionResult();

      try
      {
        var bo = AdminBo.New;
        var success = bo.Login(loginName, password, HttpContext.Current);
        if (success)
        {
          ret.Result = PageActionResultType.Success;
          ret.Message = "登陆成功";
        }
        else
        {
          ret.Result = PageActionResultType.Failed;
          // A failed login reports the first message that AdminBo left in the context's InfoPot
          // when there is one, and falls back to a fixed text otherwise.
          if (XContext.Current.InfoPot.HasInfo)
            ret.Message = XContext.Current.InfoPot.GetFirst().Text;
          else
            ret.Message = "登陆失败";
        }
      }
      catch (System.Exception ex)
      {
        LogHelper.WriteLog(ex);
        ret.Result = PageActionResultType.Failed;
        ret.Message = ex.Message;
      }

      return Json(ret);
    }

    public JsonResult LogoutAction()
    {
      var ret = new PageActionResult();

      try
      {
        var bo = AdminBo.New;
        bo.Logout(HttpContext.Current);
        ret.Result = PageActionResultType.Success;
        ret.Message = "成功登出";
      }
      catch (System.Exception ex)
      {
        LogHelper.WriteLog(ex);
        ret.Result = PageActionResultType.Failed;
        ret.Message = ex.Message;
      }

      return Json(ret);
    }
  }

}
