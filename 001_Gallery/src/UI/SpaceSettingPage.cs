using System;
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;

using Gallery.BLL;
using Gallery.Common;
using Gallery.CL;
using Gallery.Entity;

namespace Gallery.UI {
    /// <summary>
    /// Space settings page of the back office.
    /// </summary>
    public class SpaceSettingPage : UserCenterPageBase {
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

        }

        protected override string TruePageTitle {
            get {
                return "空间设置";
            }
        }
        /// <summary>
        /// Back-office section code for space settings.
        /// </summary>
        protected override int UCType {
            get {
                return 201;
            }
        }

    }
}
