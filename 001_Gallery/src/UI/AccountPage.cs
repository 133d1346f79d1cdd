/*
 * Account page of the user center; it inherits the login redirect from AuthorizedPage and adds
 * only a fixed title and the UCType value 200.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;

using Gallery.BLL;
using Gallery.Common;
using Gallery.Entity;

namespace Gallery.UI {
    public class AccountPage : UserCenterPageBase {
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

        }

        protected override string TruePageTitle {
            get {
                return "我的账号";
            }
        }
        protected override int UCType {
            get {
                return 200;
            }
        }
    }
}
