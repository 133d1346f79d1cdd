/*
 * Plugin settings page of the user center; as an AuthorizedPage it requires login, and it adds
 * only a fixed title and the UCType value 202, which differs from the other user-center pages.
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
    public class PluginSettingPage : UserCenterPageBase {
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

        }

        protected override string TruePageTitle {
            get {
                return "插件设置";
            }
        }
        protected override int UCType {
            get {
                return 202;
            }
        }
    }
}
