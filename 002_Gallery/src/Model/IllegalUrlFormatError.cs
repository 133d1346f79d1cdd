/*
 * Error info that always reports code 500 with one constant message text.
 */
using CALVOVIA.Context;

namespace Gallery.Model
{
    public class IllegalUrlFormatError : SimpleInfo
    {
        public override int InfoCode
        {
            get { return 500; }
        }

        public override string Text
        {
            get { return "URL格式不正确"; }
        }
    }
}
