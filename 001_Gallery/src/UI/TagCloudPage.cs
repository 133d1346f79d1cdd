/*
 * Tag cloud page; it adds only a title, and the tag list is already available to it through
 * AllTagList, which MainPageBase loads.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;

using Gallery.BLL;
using Gallery.CL;
using Gallery.Common;
using Gallery.Entity;

namespace Gallery.UI {
    public class TagCloudPage : MainPageBase {
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
        }

        protected override string TruePageTitle {
            get {
                return "标签云";
            }
        }
    }
}
