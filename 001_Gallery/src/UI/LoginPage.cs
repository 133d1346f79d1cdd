/*
 * Login page; it only adds a fixed title to MainPageBase and, unlike AuthorizedPage, does not
 * redirect visitors who are not logged in.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;

using Gallery.CL;
using Gallery.Common;

namespace Gallery.UI {
    public class LoginPage : MainPageBase {
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
        }

        protected override string TruePageTitle {
            get {
                return "登陆";
            }
        }

    }
}
