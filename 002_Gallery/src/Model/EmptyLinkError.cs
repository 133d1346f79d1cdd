/*
 * Error info with a fixed code of 500 and a constant message text.
 */
using CALVOVIA.Context;

namespace Gallery.Model
{
    public class EmptyLinkError : SimpleInfo
    {
        public override int InfoCode
        {
            get { return 500; }
        }

        public override string Text
        {
            get { return "链接不能为空"; }
        }
    }
}
