/*
 * Base for user-center pages: AuthorizedPage makes login required, and each page overrides UCType,
 * which is 0 here.
 */
using System.Web;
using System.Web.UI.HtmlControls;

using CALVOVIA.Common;

using Gallery.BLL;
using Gallery.Common;
using Gallery.Entity;

namespace Gallery.UI {
    public class UserCenterPageBase : AuthorizedPage {

        protected virtual int UCType { get { return 0; } }
    }
}
