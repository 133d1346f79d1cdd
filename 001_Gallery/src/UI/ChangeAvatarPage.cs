/*
 * Avatar-changing page of the user center; as an AuthorizedPage it requires login, and it adds
 * only a fixed title and the UCType value 230, which differs from the other user-center pages.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;

using Gallery.BLL;
using Gallery.Common;
using Gallery.CL;
using Gallery.Entity;

namespace Gallery.UI {
    public class ChangeAvatarPage : UserCenterPageBase {
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

        }

        protected override string TruePageTitle {
            get {
                return "更改头像";
            }
        }
        protected override int UCType {
            get {
                return 230;
            }
        }

    }
}
