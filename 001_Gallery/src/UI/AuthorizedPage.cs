/*
 * Base for pages that need a signed-in user; anonymous visitors are sent to the login page during
 * OnInit.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;

using Gallery.CL;
using Gallery.Common;

namespace Gallery.UI {
    public class AuthorizedPage : MainPageBase {
        protected override void OnInit(EventArgs e) {
            // Must run first, because it is where IsLogin gets set.
            base.OnInit(e);

            if (!IsLogin) {
                string loginUrl = MakeLoginUrl();
                Response.Redirect(loginUrl);
            }
        }

    }
}
