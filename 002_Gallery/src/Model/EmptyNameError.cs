/*
 * Error info with the fixed code 500 and a constant message text.
 */
using CALVOVIA.Context;

namespace Gallery.Model
{
    public class EmptyNameError : SimpleInfo
    {
        public override int InfoCode
        {
            get { return 500; }
        }

        public override string Text
        {
            get { return "名称不能为空"; }
        }
    }
}
