/*
 * Error info that always reports code 403 with one constant message text.
 */
using CALVOVIA.Context;

namespace Gallery.Model
{
    public class IncorrectPasswordError : SimpleInfo
    {
        public override int InfoCode
        {
            get { return 403; }
        }

        public override string Text
        {
            get { return "密码错误"; }
        }
    }
}
