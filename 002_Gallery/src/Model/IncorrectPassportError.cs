/*
 * Error info that always reports code 403 with one constant message text.
 */
using CALVOVIA.Context;

namespace Gallery.Model
{
    public class IncorrectPassportError : SimpleInfo
    {
        public override int InfoCode
        {
            get { return 403; }
        }

        public override string Text
        {
            get { return "账号或密码错误"; }
        }
    }
}
